/*
 * Models what happens when an event choice is taken. A BaseEventSolution owns an ordered list of
 * effects that subclass constructors fill, and Resolve runs them in that order. Each effect
 * applies one change: passenger happiness at an airport, soft currency, or removal of an airplane
 * from inventory. It then shows a coloured notification at the airport's position. The effect kind
 * comes from the sign of the amount and selects both the colour and the suffix of the localized
 * label key.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseEventSolution {
    /// <summary>
    /// The private setter lets subclasses add to the list but not replace it. The base constructor
    /// creates the list before a subclass constructor body runs, so Effects.Add there always finds
    /// a list.
    /// </summary>
    public IList<IEventEffect> Effects { get; private set; }
    public abstract string DictionaryKey { get; }
    public BaseEventSolution() {
        Effects = new List<IEventEffect>();
    }

    public void Resolve() {
        foreach (IEventEffect effect in Effects) {
            effect.Execute();
        }
    }
}

public class HappinessEffect : IEventEffect {
    private float amount;
    private AirportWO airport;

    public HappinessEffect(AirportWO airport, float amount) {
        this.airport = airport;
        this.amount = amount;
    }
    public string Amount {
        get {
            EventEffectType type = GetEffectType();
            float num = Mathf.Abs(amount);
            return EffectLabelColors.WrapInColor(type, num.ToString());
        }
    }

    /// <summary>
    /// Zero counts as negative, so an amount of 0 gets the negative colour and the Negative label
    /// key.
    /// </summary>
    public EventEffectType GetEffectType() {
        if (amount <= 0.0f) {
            return EventEffectType.Negative;
        }
        return EventEffectType.Positive;
        // not using neutral
    }
    public string Label {
        get {
            DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] {
                new DictionaryTextVariable("Airport", DictionaryDeserializer.GetText("AirportCityName_" + airport.Key)),
                new DictionaryTextVariable("Amount", Amount)
            };
            // The enum name is appended, giving keys such as EffectLabel_Happiness_Positive or
            // EffectLabel_Happiness_Negative.
            return DictionaryDeserializer.GetDynamicText("EffectLabel_Happiness_"+GetEffectType(), textVariables);
        }
    }

    public string NotificationLabel {
        get {
            // Builds signed text without colour: 100 gives +100 and -10 gives -10. A zero amount
            // shows as -0 because only amounts above zero get the plus sign.
            string num = string.Format("{0}{1}", amount > 0 ? "+" : "-", Mathf.Abs(amount));
            DictionaryTextVariable amountDict = new DictionaryTextVariable("Amount", num);

            return DictionaryDeserializer.GetDynamicText("EffectNotification_Happiness", new DictionaryTextVariable[] { amountDict });
        }
    }


    public void Execute() {
        // Only passengers currently in this airport's queue are changed. The signed amount is
        // added directly, so negative amounts lower happiness.
        foreach (PassengerWO passenger in airport.GetPassengersQueue()) {
            passenger.Happiness += amount;
        }

        AMCore.Instance.UI.EffectNotificationView.ShowEffectNotification(airport.WorldPosition, EffectNotificationView.NotificationType.Happiness, NotificationLabel, EffectLabelColors.GetColor(GetEffectType()));
    }
}

public class MoneyEffect : IEventEffect {
    private int amount;
    private AirportWO airport;

    public MoneyEffect(AirportWO airport, int amount) {
        this.amount = amount;
        this.airport = airport;
    }
    public string Amount {
        get {
            EventEffectType type = GetEffectType();
            int num = Mathf.Abs(amount);
            return EffectLabelColors.WrapInColor(type, num.ToString());
        }
    }

    public EventEffectType GetEffectType() {
        // As with happiness, zero is treated as negative.
        if (amount <= 0) {
            return EventEffectType.Negative;
        }
        return EventEffectType.Positive;
        // not using neutral
    }

    public string Label {
        get {
            DictionaryTextVariable amountDict = new DictionaryTextVariable("Amount", Amount);

            return DictionaryDeserializer.GetDynamicText("EffectLabel_Money_"+GetEffectType(), amountDict);
        }
    }

    public string NotificationLabel {
        get {
            string num = string.Format("{0}{1}", amount > 0 ? "+" : "-", Mathf.Abs(amount));
            DictionaryTextVariable amountDict = new DictionaryTextVariable("Amount", num);

            return DictionaryDeserializer.GetDynamicText("EffectNotification_Money", new DictionaryTextVariable[]{ amountDict});
        }
    }

    public void Execute() {
        // The signed amount is passed straight through, so the negative amounts built by cost-type
        // solutions deduct currency.
        AMCore.Instance.inventoryData.ChangeSoftCurrency(amount, true, ChangeSoftCurrencyType.generic, 2014);

        AMCore.Instance.UI.EffectNotificationView.ShowEffectNotification(airport.WorldPosition, EffectNotificationView.NotificationType.Money, NotificationLabel, EffectLabelColors.GetColor(GetEffectType()));
    }
}

public class RemovePlaneEffect : IEventEffect {
    private string airplane;
    private AirportWO airport;
    public RemovePlaneEffect(AirportWO airport, string airplane) {
        this.airplane = airplane;
        this.airport = airport;
    }
    public EventEffectType GetEffectType() {
        // Always neutral, so the plane name is drawn in the neutral colour and the
        // EffectLabel_RemovePlane_Neutral key is used.
        return EventEffectType.Neutral;
    }

    public string Label {
        get {
            string aircraftName = EffectLabelColors.WrapInColor(GetEffectType(), DictionaryDeserializer.GetText("AirplaneName_" + airplane));
            DictionaryTextVariable amountDict = new DictionaryTextVariable("Airplane", aircraftName);
            return DictionaryDeserializer.GetDynamicText("EffectLabel_RemovePlane_"+GetEffectType(), amountDict);
        }
    }

    public string NotificationLabel {
        get {
            return DictionaryDeserializer.GetText("EffectNotification_RemovePlane");
        }
    }

    public void Execute() {
        // Removes a single copy of this airplane id from inventory.
        AMCore.Instance.inventoryData.RemoveAirplane(airplane, false, 1);

        AMCore.Instance.UI.EffectNotificationView.ShowEffectNotification(airport.WorldPosition,
            EffectNotificationView.NotificationType.RemovePlane, NotificationLabel, EffectLabelColors.GetColor(GetEffectType()));
    }
}
