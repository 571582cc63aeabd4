/*
 * Inspector-tunable economy constants with no logic of their own. They cover ticket pricing by
 * distance and by the four era suffixes, haul-length break-even multipliers, queue and leaving
 * penalties, sell and remove fractions, booster prices and ticket price indicator multipliers.
 */
using UnityEngine;
using BRAROZA;

public class FinancialSettings : MonoBehaviour
{
    // ticket distance calculation
    public float TicketDistanceMultiplierPioneers = .03f;
    public float TicketDistanceMultiplierGlobal = .0015f;
    public float TicketDistanceMultiplierJet = .007f;
    public float TicketDistanceMultiplierModern = .003f;

    public float TicketBasePrice = 2f;
    public float TicketFullHappyFactor = 1f;
    /// <summary>
    /// These decrease from 1 for short haul to 0.7 for long haul.
    /// </summary>
    public float BreakEvenMultiplierShortHaul = 1f;
    public float BreakEvenMultiplierMediumHaul = 0.85f;
    public float BreakEvenMultiplierLongHaul = 0.7f;
    /// <summary>
    /// These rise by 0.1 per era suffix, from 0.4 for Pioneers to 0.7 for Modern.
    /// </summary>
    public float BreakEvenPointPioneers = .4f;
    public float BreakEvenPointGlobal = .5f;
    public float BreakEvenPointJet = .6f;
    public float BreakEvenPointModern = .7f;
    
    public float InAirQueuePerPaxPenalty = 0.75f;
    public float IsLeavingPerUnitPanalty = 3f;

    public float BuildingRemovePercentage = 0.5f;
    public float BuildingSellPercentage = 0.75f;
    public float AirplaneSellPercentage = 0.75f;
    public float AirportSellPercentage = 0.5f;

    public float BoosterPricePerUnit_Sleep = 50f;
    public float BoosterPricePerUnit_Present = 30f;
    public float BoosterPricePerUnit_FastForward = 1f;
    public float BoosterPriceMultiplierPerEra = 2.5f;

    /// <summary>
    /// These ascend from 0.6 to 1.4 across the five indicators, with Normal at exactly 1.
    /// </summary>
    public float TicketPriceIndicatorMultiplierCheap = 0.6f;
    public float TicketPriceIndicatorMultiplierDiscount = 0.8f;
    public float TicketPriceIndicatorMultiplierNormal = 1f;
    public float TicketPriceIndicatorMultiplierExpensive = 1.2f;
    public float TicketPriceIndicatorMultiplierVIP = 1.4f;
    public int MaxInAirQueuePenaltyTripExpense = 10000;
    
    public float SoftForHardCurrencyRatio = 1000;
}
