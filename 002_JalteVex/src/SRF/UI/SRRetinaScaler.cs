using UnityEngine;
using UnityEngine.UI;
using SRF.UI;

namespace SRF.UI
{
	/// <summary>
	/// Takes CanvasScaler settings and scales it up by a specified amount on a retina device
	/// </summary>
	[AddComponentMenu("SRF/UI/Retina Scaler")]
	[RequireComponent(typeof(CanvasScaler))]
	public class SRRetinaScaler : SRMonoBehaviour
	{
		/// <summary>
		/// Used as the canvas scale factor, so 2 draws a 100 px element at 200 px.
		/// </summary>
		[SerializeField]
		private float _retinaScale = 2f;
		
		[SerializeField] 
		private int _thresholdDpi = 250;

		public int ThresholdDpi
		{
			get { return _thresholdDpi; }
		}

		public float RetinaScale
		{
			get { return _retinaScale; }
		}

		void Start()
		{
			var deviceDensity = Screen.dpi;
			// Screen.dpi reports 0 when the density is unknown, so the canvas keeps its own
			// settings.
			if (deviceDensity <= 0)
			{
				return;
			}

			//if we have a retina display, bump the scale
			if (deviceDensity > ThresholdDpi)
			{
				var canvasScaler = GetComponent<CanvasScaler>();
				// Constant pixel size makes the scale factor apply directly, replacing any other
				// scale mode.
				canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
				canvasScaler.scaleFactor = RetinaScale;
			}
		}
	}
}
