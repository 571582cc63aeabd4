/*
 * Holds the game's settings components. Each is looked up once in the constructor through
 * GameObjectHelper.FindHiddenObjectOfType and kept in a public field. Nothing refreshes these
 * fields afterwards, so settings objects that appear later are not picked up.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore {
    public class SettingsGroup
    {

        public WaveGeneratorSettings waveGenerator;
        public FinancialSettings financial;
        public PassengerStateSettings passengerState;
        public AirplaneStateSettings airplaneState;
        public HumanActivitySettings humanActivity;
        public GameStatsSettings gameStats;
        public AdvertisementSettings advertisement;

        /// <summary>
        /// No lookup reads another field, so the order of these assignments carries no dependency.
        /// </summary>
        public SettingsGroup() {
            waveGenerator = GameObjectHelper.FindHiddenObjectOfType<WaveGeneratorSettings>();
            financial = GameObjectHelper.FindHiddenObjectOfType<FinancialSettings>();
            passengerState = GameObjectHelper.FindHiddenObjectOfType<PassengerStateSettings>();
            airplaneState = GameObjectHelper.FindHiddenObjectOfType<AirplaneStateSettings>();
            humanActivity = GameObjectHelper.FindHiddenObjectOfType<HumanActivitySettings>();
            gameStats = GameObjectHelper.FindHiddenObjectOfType<GameStatsSettings>();
            advertisement = GameObjectHelper.FindHiddenObjectOfType<AdvertisementSettings>();
        }
    }
}
