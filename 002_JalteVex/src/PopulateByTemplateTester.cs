/*
 * Debug input handler: releasing Space while holding Left Shift upgrades one airport with
 * terminals using a random library template, and records upgraded airports so this component never
 * picks the same one twice.
 */
using UnityEngine;
using BRAROZA;
using System.Collections.Generic;

public class PopulateByTemplateTester : MonoBehaviour
{
    private List<AirportWO> doneAirports = new List<AirportWO>();

	void Start () 
    {
	
	}
	
	void Update () 
    {
		// The Count > 0 check keeps Random.Range from getting an empty range; its int upper bound
		// is exclusive, so the index is always valid.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.Space) && AMCore.Instance.store.library.Templates.Count > 0)
        {
            AETemplateItem template = AMCore.Instance.store.library.Templates[Random.Range(0, AMCore.Instance.store.library.Templates.Count)];

            //FIND AN AIRPORT WITH TERMINALS
            AirportWO airportWo = AMCore.Instance.worldData.airports.Find(item => !doneAirports.Contains(item) && item.Terminals.Count > 0);

            if (airportWo != null)
            {
                AMCore.Instance.store.templateHelper.UpgradeAirportByTemplate(template, airportWo, 2.0f);
                doneAirports.Add(airportWo);
            }
                
        }
	}
}
