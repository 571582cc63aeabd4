/*
 * Bundles one airport with its filter verdict; GetLegitAirports sets isLegit true exactly when
 * negativeFeedback is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class RouteWizard : MonoBehaviour{
    public struct LegitAirport {
        public AirportWO airport;
        public bool isLegit;
        public List<OkayType> positiveFeedback;
        public List<ErrorType> negativeFeedback;
    }
}
