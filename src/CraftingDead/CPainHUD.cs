using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Shakes the head (the camera) for a moment when the player is hurt.
	/// </summary>
	public class CPainHUD : CMonoBehaviour
	{
		[SerializeField]
		private Transform head;
		[SerializeField]
		private float shakeTime = 0.3f;
		[Tooltip("Largest offset of the head in a shake")]
		[SerializeField]
		private float shakeStrength = 0.1f;

		private Vector3 restPosition;
		private float shakeLeft;

		public void ShakeWithHead(DamageInfo pDamageInfo)
		{
			// A hit during a shake starts it again from the same rest position.
			if (this.shakeLeft <= 0f)
			{
				this.restPosition = this.head.localPosition;
			}
			this.shakeLeft = this.shakeTime;
		}

		private void Update()
		{
			if (this.shakeLeft <= 0f)
			{
				return;
			}

			// The shake fades out and the head ends at rest.
			this.shakeLeft -= Time.deltaTime;
			Vector2 offset = this.shakeLeft > 0f ? Random.insideUnitCircle * (this.shakeStrength * this.shakeLeft / this.shakeTime) : Vector2.zero;
			this.head.localPosition = this.restPosition + new Vector3(offset.x, offset.y, 0f);
		}
	}
}
