public partial class RouteWizard : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Reasons shown as positive feedback; GetLegitAirports never uses them to decide isLegit.
    /// </summary>
    public enum OkayType : int {
        none = 0, 
        owned = 1, 
        gateFree = 2, 
        alreadyConnected = 3, 
        inRange = 4, 
        hasEntity = 5,
    }
}
