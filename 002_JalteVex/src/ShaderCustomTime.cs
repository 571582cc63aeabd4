/*
 * Feeds a material float a looping 0 to 1 time value. Awake takes the material from a UI Graphic
 * if there is one, otherwise from the Renderer. Update adds deltaTime × SpeedMultiplier, keeps the
 * fractional part and rounds it to five decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShaderCustomTime : MonoBehaviour
{
    public string TimeShaderProperty = "_CustomTime";
    public float SpeedMultiplier = 0.01f;
    private float TimeZero2One;
    private Material Mat;

    void Awake ()
    {
        if (GetComponent<Graphic>() != null)
        {
            Mat = GetComponent<Graphic>().material;
        }
        else
        {
            Mat = GetComponent<Renderer>().material;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        TimeZero2One += Time.deltaTime * SpeedMultiplier;
        // At 0.01 per second the value rises from 0 to 1 over 100 seconds and then wraps to 0.
        Mat.SetFloat(TimeShaderProperty, Mathf.Round((TimeZero2One - Mathf.Floor(TimeZero2One)) * 100000) / 100000);
    }
}
