/*
 * A single reward of a given type, with an identifier string whose meaning depends on that type: a
 * number for currency amounts, an airplane key, an airport key or "rnd", or an era number. unlock
 * applies the reward to the player's inventory or game state and reports whether the type was
 * handled. The identifier setter lets callers rewrite an amount after the reward is created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Reward
{
    private RewardType _type;
    private string _identifier;

    public Reward(RewardType type, string identifier)
    {
        _type = type;

        _identifier = identifier;
    }

    /// <summary>
    /// Tells a RateThisApp component, if the scene has one, about every unlock before applying it.
    /// Returns true for the handled types except era, which applies its change but returns false,
    /// as does any unlisted type.
    /// </summary>
    public bool unlock()
    {
        bool retVal = false;
        
        RateThisApp rta = GameObject.FindObjectOfType<RateThisApp>();
        if(rta != null)
        {
            rta.UnlockedReward(_type);
        }

        switch (_type)
        {
            // Nothing is granted here for this type; the case only reports success.
            case RewardType.airplaneUnlock:
                retVal = true;
                break;
            default:
                break;
            
            case RewardType.airplaneInventory:
                AMCore.Instance.inventoryData.AddAirplane(_identifier);
                retVal = true;
                break;
            case RewardType.softCurrency:
                int newCredits = 0;
                
                // An identifier that isn't a number is logged and the amount stays 0, so a change
                // of zero is still applied and true is returned.
                try
                {
                    newCredits = int.Parse(_identifier);
                }
                catch (FormatException e)
                {
                    Console.WriteLine(e.Message);
                }
                
                AMCore.Instance.inventoryData.ChangeSoftCurrency(newCredits, false, ChangeSoftCurrencyType.reward, 2014);
                retVal = true;
                break;
            case RewardType.softCurrencyAdReward:
                int newCreditsAdReward = 0;

                try
                {
                    newCreditsAdReward = int.Parse(_identifier);
                }
                catch (FormatException e)
                {
                    Console.WriteLine(e.Message);
                }

                AMCore.Instance.inventoryData.ChangeSoftCurrency(newCreditsAdReward, false, ChangeSoftCurrencyType.reward, 2014);
                retVal = true;
                break;
            case RewardType.hardCurrency:
                int newCoins = 0;
                
                try
                {
                    newCoins = int.Parse(_identifier);
                }
                catch (FormatException e)
                {
                    Console.WriteLine(e.Message);
                }
                
                AMCore.Instance.inventoryData.AddHardCurrency(newCoins, false);
                retVal = true;
                break;
            case RewardType.airport:
                AirportWO airport;

                // Picks a random unowned airport and stores its key, so unlocking again gives the
                // same airport. With no unowned airports, no airport is added.
                if (_identifier == "rnd")
                {
                    List<AirportWO> airports = AMCore.Instance.worldData.airports.FindAll(item => item.Owned == false);
                    airport = null;
                    if (airports.Count > 0)
                    {
                        int r = UnityEngine.Random.Range(0, airports.Count);

                        airport = airports[r];
                        _identifier = airport.Key;
                    }
                }
                else
                {
                    airport = ObjectiveHelper.GetAirport(_identifier);
                }

                if (airport != null)
                {
                    AMCore.Instance.inventoryData.AddAirport(airport);
                }
                retVal = true;
                break;

            // "2", "3" and "4" pick the later eras; any other identifier, "1" included, selects
            // Pioneers. Score for eras_unlocked is added before the era is set.
            case RewardType.era:
                    Era era = Era.Pioneers;
                    if (_identifier == "2") era = Era.Global;
                    else if (_identifier == "3") era = Era.Jet;
                    else if (_identifier == "4") era = Era.Modern;
					ScoreManager.Instance.addPoints("eras_unlocked");
                    AMCore.Instance.gameLayerManager.CurrentEra = era;
                break;
        }
        
        return retVal;
    }

    /// <summary>
    /// Settable so that ObjectiveManager can rewrite the amount on an existing soft currency
    /// reward.
    /// </summary>
    public string identifier
    {
        get
        {
            return _identifier;
        }
        set
        {
            _identifier = value;
        }
    }

    public RewardType type
    {
        get
        {
            return _type;
        }
    }
}
