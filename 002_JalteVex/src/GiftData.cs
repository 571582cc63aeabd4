using UnityEngine;

/// <summary>
/// States of giving process inside the menu.
/// </summary>
public enum GiftState
{
    /// <summary>
    /// none is 0; the other states follow the order of the giving steps.
    /// </summary>
    none,
    itemSelection,
    friendSelection,
    confirmation
}

/// <summary>
/// Sending State. States that indicates the step inside the sending progress.
/// </summary>
public enum GiftSendingState
{
    /// <summary>
    /// none is 0, so an unset sending state reads as none.
    /// </summary>
    none,
    request,
    gift
}

/// <summary>
/// Simplifies the gift handler from gigyaManager.
/// </summary>
/// <param name="succesfull">If set to <c>true</c> the Gift were given to the player.</param>
public delegate void GiftHandler(bool succesfull);

/// <summary>
/// Simplifies the gift UID handler from gigyaManager.
/// </summary>
/// <param name="succesfull">If set to <c>true</c> succesfull.</param>
public delegate void GiftUserHandler(bool succesfull);
