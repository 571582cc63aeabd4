using UnityEngine;

/// <summary>
/// Mask field attribute //
/// 
/// const usage:
/// [MaskField]
/// myMaskedProperty = 0
/// 
/// enum usage:
/// [MaskField]
/// myEnumMaskedProperty = MyEnum.myEnum1 | MyEnum.myEnum2;
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class MaskField : System.Attribute {
    public MaskField() {
    }
}
