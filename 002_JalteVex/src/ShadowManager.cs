/*
 * Every frame, sets the global shadow draw distance to 3000 while the airport camera is active and
 * enabled, and to 100 otherwise, writing QualitySettings only when the value differs.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
	private void Update()
	{
		if (!AMCore.Instance.controllers.airportCamera.isActiveAndEnabled)
		{
			SetMinShadowDrawDistance();
		}
		else
		{
			SetMaxShadowDrawDistance();
		}
	}

	public void SetMinShadowDrawDistance()
	{
		if (QualitySettings.shadowDistance == 100f)
		{
			return;
		}
		QualitySettings.shadowDistance = 100f;
	}

	public void SetMaxShadowDrawDistance()
	{
		if (QualitySettings.shadowDistance == 3000f)
		{
			return;
		}
		QualitySettings.shadowDistance = 3000f;
	}
}
