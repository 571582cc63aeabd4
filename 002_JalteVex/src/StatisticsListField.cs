/*
 * One cell of a statistics row, which can show plain text, a bar, stars or a signed money amount.
 * Set records the kind, hides every part and then shows only what that kind needs. Cull hides all
 * parts, and Uncull brings back the parts for the recorded kind. This lets rows be hidden and
 * restored without setting the value again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StatisticsListField : MonoBehaviour 
{
	private const string POSITIVE_MONEY_CHARACTER = "+";
	private const string NEGATIVE_MONEY_CHARACTER = "-";

	[SerializeField] private Text text = null;
	[SerializeField] private Image background = null;
	[SerializeField] private InventoryStatusBarView bar = null;
    [SerializeField] private InventoryStatusBarView stars = null;

	[SerializeField] public Color positiveMoneyBackground = Color.green;
	[SerializeField] public Color negativeMoneyBackground = Color.red;

	public string Text { get { return text.text; } }

	private Type myType;

	public enum Type
	{
        Text,
        Bar,
		Stars,
        Money,
	}

	public void Set(object value, Type type)
	{
        myType = type;

        Cull();

		switch(type)
		{
			case Type.Text:
                text.text = value.ToString();
                text.gameObject.SetActive(true);
				break;
			case Type.Money:
				// Convert.ToInt32 accepts boxed numbers or numeric strings. A value it cannot
				// convert, or one that does not fit in an int, throws.
				SetMoneyField(Convert.ToInt32(value));
				break;
            case Type.Bar:
                bar.Index = Convert.ToInt32(value);
                bar.gameObject.SetActive(true);
                break;
            case Type.Stars:
                stars.Index = Convert.ToInt32(value);
                stars.gameObject.SetActive(true);
                break;
		}
	}

	private void SetBackground(bool visible, Color color)
	{
		background.gameObject.SetActive(visible);
		background.color = color;
	}

    public void Cull() 
    {
        text.gameObject.SetActive(false);
        background.gameObject.SetActive(false);
        bar.gameObject.SetActive(false);
        stars.gameObject.SetActive(false);
    }

    public void Uncull()
    {
        switch(myType)
        {
            case Type.Text:
                text.gameObject.SetActive(true);
                break;
            case Type.Bar:
                bar.gameObject.SetActive(true);
                break;
            case Type.Stars:
                stars.gameObject.SetActive(true);
                break;
            case Type.Money:
                text.gameObject.SetActive(true);
                // Money is the only kind that also needs its background.
                background.gameObject.SetActive(true);
                break;
        }
    }

    private void SetMoneyField(int amount)
    {     
        // The sign is added by hand and Math.Abs strips the minus. For example, 1200 gives "+1200"
        // on the positive colour and -250 gives "-250" on the negative colour. Zero shows "0" on a
        // faint black at 10% alpha.
        if(amount > 0)
        {
            text.text = POSITIVE_MONEY_CHARACTER + amount;
            background.color = positiveMoneyBackground;
        }
        else if(amount < 0)
        {
            text.text = NEGATIVE_MONEY_CHARACTER + Math.Abs(amount);
            background.color = negativeMoneyBackground;
        }
        else
        {
            text.text = amount.ToString();
            background.color = new Color(0.0f, 0.0f, 0.0f, 0.1f);
        }

        text.gameObject.SetActive(true);
        background.gameObject.SetActive(true);
    }
}
