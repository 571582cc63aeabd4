using UnityEngine;

/// <summary>
/// Editable attribute //
/// Specifies if a field should editable in the editor
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
public class Editable : System.Attribute {
   
}

/// <summary>
/// Transfarable attribute //
/// Specifies the field should be transferable throughout the levels and packages of WorldData
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
public class Transferable : System.Attribute {
    
}
