public partial class RouteWizard {
    /// <summary>
    /// Values are implicit ints from zero: idle 0, addLast 1, removeLast 2.
    /// </summary>
    public enum StackBalloonState : int {
        idle, 
        addLast, 
        removeLast,
    }
}
