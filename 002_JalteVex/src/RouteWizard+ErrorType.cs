public partial class RouteWizard : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Reasons an airport cannot be picked; GetLegitAirports adds them to negativeFeedback, and any
    /// entry there makes isLegit false.
    /// </summary>
    public enum ErrorType : int {
        none = 0, 
        unOwned = 1, 
        alreadyAdded = 2, 
        noRunway = 3, 
        noTerminals = 4, 
        noGates = 5, 
        noFreeGatesSelected = 6, 
        noFreeGatesLastAdded = 7, 
        outOfrange = 8, 
        needsEntity = 9, 
        maxDestinationsReached = 10, 
        outOfOrder = 11,
    }
}
