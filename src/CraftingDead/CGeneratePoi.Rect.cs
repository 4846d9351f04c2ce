using UnityEngine;

namespace CraftingDead
{
	public partial class CGeneratePoi
	{
		/// <summary>
		/// Finds the first placed POI whose rectangle (x and z) overlaps pArea.
		/// </summary>
		public bool GetPoiRectInRect(Rect pArea, out Rect pPoiRect)
		{
			for (int i = 0; i < createdPoiPosition.Count; i++)
			{
				CPosition2 position = createdPoiPosition[i];
				SPoiPosInfo limits = createdPoiLimits[i];
				pPoiRect = new Rect(position.x + limits.limitMin.x, position.y + limits.limitMin.y, limits.limitMax.x - limits.limitMin.x, limits.limitMax.y - limits.limitMin.y);
				if (pPoiRect.Overlaps(pArea))
				{
					return true;
				}
			}
			pPoiRect = new Rect();
			return false;
		}
	}
}
