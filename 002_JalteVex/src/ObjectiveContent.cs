/*
 * Holds a fixed set of objectives as hard-coded constructor calls and can write their text fields
 * to the log as keyed lines. Both public fields are filled by field initializers whenever an
 * instance is created, so there is no loading step and no later setup call. The list entries are
 * linked through integer arrays that name the next entry's first constructor argument.
 * PrintObjContent reads only the list, never the separate bankruptcy field, and emits one
 * "key;value" line per non-empty text. Most entries read sprites and strings through
 * AMCore.Instance while being built, so that singleton must exist before any instance is
 * constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance builds its own fresh Objective, SubObjective, RewardData and
/// TechtreeDecorationData objects, so two instances never share the objects created here. The
/// SubObjective parameter arrays are typed object[], so the compiler checks neither element types
/// nor order. A wrong shape still compiles and only fails where the array is read. The shapes
/// differ by objective type: hasCreditsEarned passes one int, hasBuilding passes an
/// AirportEntityType array, a count and an airport code, and hasMultipleConnectionsFromTo passes
/// two codes and a count. hasNoAirplanesWithIcing passes null instead of an array.
/// </summary>
public class ObjectiveContent
{

    /// <summary>
    /// Built apart from the list, so no entry's int array points to it and PrintObjContent never
    /// prints it. Its numeric arguments are all 0, where list entries use year times ten, such as
    /// 19190 for 1919. Its single SubObjective uses hasCreditsIsBigger with the one parameter 0 and
    /// ends with true, as the three tutorial SubObjectives of the first list entry do. It reads
    /// nothing from AMCore, so this initializer alone runs without that singleton. Field
    /// initializers run in textual order, so this one runs before the list's.
    /// </summary>
    public Objective bankruptcy = new Objective(0, 0,
        new List<SubObjective>
        {
            new SubObjective(false, "Get out of bankruptcy", PlayerObjectiveType.hasCreditsIsBigger, new object[] { 0 }, 1, "Your airline went bankrupt! To get out of bankuptcy, sell some of your airplanes or buildings.", null, null, true)
        },
        0, "You went bankrupt.",
        "Sell airplanes or buildings to get out of bankruptcy.",
        null, null, null, null, null, null, null,
        false, false, false, false, false,
        null,
        null,
        null, null, null,
        null,
        WeatherCondition.good, null, false);

    /// <summary>
    /// Entries are listed in chain order, and each entry's int array holds the first argument of
    /// the entry that follows. For example, 19190 holds {19200}, and 19200 holds {19210}. One link
    /// jumps: 19390 holds {19460}, so the chain passes from the 1939 entry straight to the 1946
    /// entry. The final entry, 20170, holds new int[0], which ends the chain. To insert an entry,
    /// point the previous entry's array at the new ID and give the new entry the old successor.
    /// Reward amounts are passed as strings, such as "950" or "FVII", never as numbers.
    /// </summary>
    public List<Objective> objectives = new List<Objective>
    {
        // 1919
        new Objective(19190, 500,
            new List<SubObjective>
            {
                new SubObjective(false, "navigation", PlayerObjectiveType.tutorialProgress, new object[] { 0.17f }, 1, string.Empty, null, null, true),
                new SubObjective(false, "buying", PlayerObjectiveType.tutorialProgress, new object[] { 0.71f }, 1, string.Empty, null, null, true),
                new SubObjective(false, "connection", PlayerObjectiveType.tutorialProgress, new object[] { 1f }, 1, string.Empty, null, null, true)
            },
            1919, "Welcome to Aviation Empire!",
            "Pre-flight briefing! Learn about the basics of managing your own airline from Stacy the stewardess.",
            AMCore.Instance.libraries.interfaceGUI.tutorial_RALTAVEL_logo, null, null, null, "12 September 1919",
            "Queen Wilhelmina awards RALTAVEL - then still under establishment - the designation 'Royal'.",
            null, true, false, false, true, true,
            new int[] { 19200 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "950"), new Reward(RewardType.hardCurrency, "5") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1919_photo1, new Vector2(-70, 70), -4, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_age_pioneer }, new Vector2[] { new Vector2(-30, 0) }),
            WeatherCondition.good, null, false),
        // 1920
        new Objective(19200, 700,
            new List<SubObjective>
            {
                new SubObjective(false, "Buy an airplane", PlayerObjectiveType.hasAirplanesBought, new object[] { 1 }, 2, "To purchase an airplane, tap the inventory button, and select 'airplanes'. Choose an airplane and tap the shopping cart button to buy it.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false)
            },
            1920, "Learn about buying and using airplanes",
            "RALTAVEL, one of the oldest airlines in the world, has just been founded. The airline owns 5 airplanes and has a route between Amsterdam and London. Let's get those airplanes in the air! ",
            null, null, null, null, "17 May 1920",
            "First RALTAVEL flight. Pilot Frank Holloway flies from London to Schiphol Airport in a leased De Havilland DH-16.",
            null, true, false, false, true, false,
            new int[] { 19210 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1920_photo, new Vector2(0, 0), -5, null, null),
            WeatherCondition.good, null, false),
        // 1921
        new Objective(19210, 800,
            new List<SubObjective>
            {
                new SubObjective(false, "Own 4 De Havilland airplanes", PlayerObjectiveType.hasAirplanesTotal, new object[] { "DH9B", 4 }, 2, "To purchase airplanes, tap on the inventory button. Once in the airplane inventory, purchase a airplane.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false),
                new SubObjective(false, "Use the airplanes for 4 flights from London to Amsterdam", PlayerObjectiveType.hasMultipleConnectionsFromTo, new object[] { "AMS", "LON", 4 }, 2, "Go to your inventory and find the airplane you just bought. It should now show in the top right corner of the card with the unused airplanes. Tap on the 'Use' button and follow the instructions to create a connection.", AMCore.Instance.libraries.interfaceGUI.about_airplane_list, null, false)
            },
            1921, "Own and use 4 airplanes",
            "Those classic planes are a bit small, but bigger and better ones will become available soon!",
            null, null, null, null, "May 1921",
            "RALTAVEL opens its first passenger office on Leidseplein in Amsterdam.",
            null, true, false, true, true, false,
            new int[] { 19220 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1921_photo, new Vector2(0, 20), -2, null, null),
            WeatherCondition.good, null, false),
        // 1922
        new Objective(19220, 900,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 250 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 250 }, 2, "You receive money every time a plane lands. Notice how your income grows over time. Also note the income icon that appears. A green income icon indicates that your connection is becoming more profitable.", AMCore.Instance.libraries.interfaceGUI.about_income, null, false)
            },
            1922, "Earn 250 credits",
            "You will need to understand how to make money. It's simple: every time an aircraft takes off, you receive money for every passenger on board. But when an airplane lands, you lose the money that is paid automatically for refuelling and maintenance.",
            null, null, null, null, "1922",
            "RALTAVEL completes its first 1 million flight kilometres.",
            null, true, false, false, true, false,
            new int[] { 19230 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1922, new Vector2(53, 40), 6, null, null),
            WeatherCondition.good, null, false),
        // 1923
        new Objective(19230, 1000,
            new List<SubObjective>
            {
                new SubObjective(false, "Purchase landing rights to Paris", PlayerObjectiveType.hasAirport, new object[] { "PAR" }, 2, "In the bottom right corner, you can tap on the inventory button. Here you can buy airplanes and landing rights to destinations. Choose destinations and purchase landing rights to Paris.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false)
            },
            1923, "Purchase landing rights to an airport",
            "Passengers will want more options as air travel becomes more popular. You can buy landing rights to new airports in your inventory.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19240 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1923, new Vector2(-20, 0), -3, null, null),
            WeatherCondition.good, null, false),
        // 1924
        new Objective(19240, 1250,
            new List<SubObjective>
            {
                new SubObjective(false, "Zoom in on Paris", PlayerObjectiveType.hasZoomedIn, new object[] { "PAR" }, 1, "If you try to make a new connection from Amsterdam, you will get the message 'No gates available'. Let's build some! Tap on the zoom button while Amsterdam is selected.", AMCore.Instance.libraries.interfaceGUI.about_zooming, null, false),
                new SubObjective(false, "Build a terminal", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.terminalOld , AirportEntityType.terminalModern }, 1, "PAR" }, 1, "This is your airport view. Notice that there's already a terminal, 2 gates, an air traffic control tower and a runway. Select a terminal in the inventory at the bottom and use it once purchased. If you like, you can move it around by dragging it.", AMCore.Instance.libraries.interfaceGUI.about_building, null, false),
                new SubObjective(false, "Create a flight between Paris and Amsterdam", PlayerObjectiveType.hasConnectionFromTo, new object[] { ObjectiveConnectionsType.all , "AMS", "PAR" }, 2, "Notice that airplane cards contain a number of icons. They indicate a plane's passenger capacity, profitability, weather status, maintenance status and luxury value.", AMCore.Instance.libraries.interfaceGUI.about_airplane, null, false)
            },
            1924, "Expand your network",
            "By adding more destinations, RALTAVEL became a genuine airline. By 1926, it was offering flights to Amsterdam, Rotterdam, Brussels, Paris, London, Bremen, Copenhagen and Malmö. In 1924, RALTAVEL introduced the Fokker F.VII. The Fokker F.VII was used by many airline pioneers and for the first flights to Indonesia from Amsterdam.",
            null, null, null, null, "1 October 1924",
            "RALTAVEL commences its first intercontinental flight. Route: Amsterdam-Batavia (colonial Jakarta). Aircraft: Fokker F-VII.",
            null, true, false, false, true, false,
            new int[] { 19250 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "FVII") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1924, new Vector2(0, 0), 1, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 150) }),
            WeatherCondition.good, null, false),
        // 1925
        new Objective(19250, 1500,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 500 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 500 }, 2, string.Empty, AMCore.Instance.libraries.interfaceGUI.about_flightcard, null, false)
            },
            1925, "More airplanes = more profit",
            string.Empty,
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19260 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1925, new Vector2(0, 20), -2, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_location }, new Vector2[] { new Vector2(-30, -20) }),
            WeatherCondition.good, null, false),
        // 1926
        new Objective(19260, 1750,
            new List<SubObjective>
            {
                new SubObjective(false, "Zoom in on Amsterdam", PlayerObjectiveType.hasZoomedIn, new object[] { "AMS" }, 1, "If you try to make a new connection from Amsterdam, you will get the message 'No gates available'. Let's build some! Tap on the zoom button while Amsterdam is selected.", AMCore.Instance.libraries.interfaceGUI.about_zooming, null, false),
                new SubObjective(false, "Build a terminal", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.terminalOld , AirportEntityType.terminalModern }, 2, "AMS" }, 1, "This is your airport view. Notice that there's already a terminal, 2 gates, an air traffic control tower and a runway. Select a terminal in the inventory at the bottom and use it once purchased. If you like, you can move it around by dragging it.", AMCore.Instance.libraries.interfaceGUI.about_building, null, false),
                new SubObjective(false, "Build a runway", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{AirportEntityType.runwaySand, AirportEntityType.runwayTarmac, AirportEntityType.runwayReinforced, AirportEntityType.runwayReinforcedLong }, 2, "AMS" }, 1, "A terminal needs gates. Select the gates from your inventory and buy some or tap on the terminal and then one the upgrade button to select a gate. Now build 2 gates.", AMCore.Instance.libraries.interfaceGUI.about_upgrade, null, false)
            },
            1926, "Learn about terminals and gates",
            "Your airports are running out of capacity. You will need to build more terminals and runways to accommodate more connections.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19270 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1926, new Vector2(0, 60), 5, null, null),
            WeatherCondition.good, null, false),
        // 1927
        new Objective(19270, 2000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a tarmac runway at all your airports", PlayerObjectiveType.hasAirport, new object[] { "CPH" }, 1, "If you want to be able to accommodate bigger airplanes, you will need tarmac runways at every airport.", AMCore.Instance.libraries.interfaceGUI.about_capacity, null, false)
            },
            1927, "Buy Copenhagen",
            "Upgrade your airport by adding buildings. Larger and more modern buildings will become available over time.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19280 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "FVIII"), new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1927, new Vector2(0, 20), -9, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 0) }),
            WeatherCondition.good, null, false),
        // 1928
        new Objective(19280, 2500,
            new List<SubObjective>
            {
                new SubObjective(false, "Create 3 connections from and to Amsterdam", PlayerObjectiveType.hasConnectionFrom, new object[] { ObjectiveConnectionsType.all, "AMS", 3 }, 2, "There are many ways to increase popularity. Expanding your network is one, placing special buildings (later in the game) is another.", AMCore.Instance.libraries.interfaceGUI.about_popularity, null, false)
            },
            1928, "Increase popularity by adding new routes",
            "As RALTAVEL grew, so did the public's appetite for more exotic locations. The more connections an airport offers, the more popular it will become as a destination.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19290 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000"), new Reward(RewardType.hardCurrency, "1") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1928, new Vector2(0, 0), 5, null, null),
            WeatherCondition.good, null, false),

        // 1929
        new Objective(19290, 3000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a classic VIP lounge in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.terminalVIPLoungeOld }, 1, "AMS" }, 1, "VIP lounges are terminal upgrades that increase passenger happiness and boost First Class tickets sales.", AMCore.Instance.libraries.interfaceGUI.about_luxury, null, false)
            },
            1929, "Increase happiness by adding new luxury buildings",
            "During this era, air travel was reserved for wealthy passengers, who demanded a high level of service. Increase your airports' luxury value to attract more high-paying passengers!",
            null, null, null, null, "September 1929",
            "Start of scheduled service between Amsterdam and Batavia. Until the outbreak of World War II, this was the world's longest regular scheduled service.",
            null, true, false, false, true, false,
            new int[] { 19300 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1929, new Vector2(0, 20), -4, null, null),
            WeatherCondition.good, null, false),

        // 1930
        new Objective(19300, 3500,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a second tarmac runway in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.runwayTarmac, AirportEntityType.runwayReinforced, AirportEntityType.runwayReinforcedLong }, 2, "AMS" }, 2, "Runways and other buildings with the capacity icon will improve your airport's capacity. They will prevent delays and create faster ground operations.", AMCore.Instance.libraries.interfaceGUI.about_capacity, null, false),
                new SubObjective(false, "Build a third air traffic control Tower (ATC) in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.controlTowerOld, AirportEntityType.controlTowerModern }, 3, "AMS" }, 1, "Air traffic control towers (ATCs) are essential to operations. If you build more towers, you can control more flights at a time.", AMCore.Instance.libraries.interfaceGUI.about_capacity, null, false)
            },
            1930, "Weather is disrupting flight schedules",
            "Weather plays a huge factor in air travel. As more traffic comes to your airports, weather will start to affect your timetable. The 4 types of weather, sun, storm, snow and fog will disrupt daily business at your airport. You will need to expand your airport capacity to manage these disruptions.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19310 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1930_photo, new Vector2(0, 60), 3, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_location }, new Vector2[] { new Vector2(-30, -50) }),
            WeatherCondition.rain, new string[] { "AMS" }, true),

        // 1931
        new Objective(19310, 4000,
            new List<SubObjective>
            {
                new SubObjective(false, "Own 7 profitable airplanes (green)", PlayerObjectiveType.hasPlaneByMoneyMaking, new object[] { MoneyMakingClassification.profitable, 7 }, 1, "The money icon on an airplane shows if it is making profit. Green is profitable, red means it's making a loss.", AMCore.Instance.libraries.interfaceGUI.about_income, null, false)
            },
            1931, "Own 10 profitable airplanes",
            "As operations grew, RALTAVEL became one of the first airlines to fly to South East Asia, first with a postal service and later with a passenger flight.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19320 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "10000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1931_photo, new Vector2(0, 80), -6, null, null),
            WeatherCondition.good, null, false),

        // 1932
        new Objective(19320, 4500,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 1,500 coins", PlayerObjectiveType.hasCreditsEarned, new object[] { 1500 }, 0, null, null, null, false)
            },
            1932, "Expand your network",
            "The Fokker F.XVIII was one of the first true airliners, built to accommodate 12 passengers. Some airplanes even had sleeping berths.",
            null, null, null, null, "28 October 1932",
            "The very first steward is assigned to the crew, that previously consisted of pilots only. The steward and flight engineer were one and the same.",
            null, true, false, false, true, false,
            new int[] { 19330 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "FF18") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1932, new Vector2(0, 60), 2, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(20, 350) }),
            WeatherCondition.good, null, false),

        // 1933
        new Objective(19330, 5000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 1000 credits", PlayerObjectiveType.hasAirport, new object[] { "DEL" }, 0, null, null, null, false)
            },
            1933, "Create a profitable network",
            "As operations grew, RALTAVEL became one of the first airlines to fly around the globe.",
            null, null, null, null, "December 1933",
            "Christmas and New Year's mail from Amsterdam to Batavia arrives in a record time of just over 4 days aboard the Fokker F-XVIII 'Pelikaan'. Deliveries were in time for Christmas.",
            null, true, false, false, true, false,
            new int[] { 19340 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1933, new Vector2(0, 0), -4, null, null),
            WeatherCondition.good, null, false),

        // 1934
        new Objective(19340, 5500,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 2,500 credits, with snowstorms in Europe.", PlayerObjectiveType.hasAirplanes, new object[] { "FF18", 1 }, 1, "It might be necessary to adjust your network to accommodate the tough winter conditions this year. Use the airplane card to remove connections and ground airplanes so they can be used for other connections.", AMCore.Instance.libraries.interfaceGUI.about_capacity, null, false),
                new SubObjective(false, "Earn 2,500 credits, with snowstorms in Europe.", PlayerObjectiveType.hasConnectionBetween, new object[] { "AMS", "DEL" }, 1, "It might be necessary to adjust your network to accommodate the tough winter conditions this year. Use the airplane card to remove connections and ground airplanes so they can be used for other connections.", AMCore.Instance.libraries.interfaceGUI.about_capacity, null, false)
            },
            1934, "Prosper during a harsh winter",
            "Operating during the winter put a huge strain on pilots and ground personnel.",
            null, null, null, null, "1934:",
            "First transatlantic flight, from Amsterdam to Curacao, with the Fokker F-XVIII 'Snip'.",
            null, true, false, false, true, false,
            new int[] { 19350 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency, "2"), new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1934_photo, new Vector2(-20, 20), 6, null, null),
            WeatherCondition.snow, new string[] { "AMS", "PAR", "GVA", "VIE", "BER", "CPA", "OSL", "STO", "HEL", "IEV", "MOW" }, true),

        // 1935
        new Objective(19350, 6000,
            new List<SubObjective>
            {
                new SubObjective(false, "Purchase landing rights to Jakarta", PlayerObjectiveType.hasAirport, new object[] { "JKT" }, 1, "In the bottom right corner, you can tap on the inventory button. Here you can buy planes and landing rights to destinations. Purchase destinations that expand your network towards South East Asia.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false),
                new SubObjective(false, "Purchase landing rights to Jakarta", PlayerObjectiveType.hasConnectionBetween, new object[] { "AMS", "JKT" }, 1, "In the bottom right corner, you can tap on the inventory button. Here you can buy planes and landing rights to destinations. Purchase destinations that expand your network towards South East Asia.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false)
            },
            1935, "Add Jakarta to your network",
            "The introduction of longer range aircraft ushered in a new era in air travel, making destinations around the globe attainable.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19360 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "DC2") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1935, new Vector2(0, 0), -4, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, -50) }),
            WeatherCondition.good, null, false),


        // 1936
        new Objective(19360, 6500,
            new List<SubObjective>
            {
                new SubObjective(false, "Equip Amsterdam with 3 hangars", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarModern, AirportEntityType.hangarOld }, 3, "AMS" }, 1, "Maintenance hangars automatically repair any plane that lands. The more hangars and upgrades you have, the cheaper and faster this can be done.", AMCore.Instance.libraries.interfaceGUI.about_maintenance, null, false)
            },
            1936, "Learn about maintenance",
            "Build hangars and other infrastructure to keep your airplanes in good condition. If an airplane reaches a critically low maintenance level - indicated by the red wrench - it will be grounded until maintenance hangars are built at that airport.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19370 },
            new RewardData(new Reward[] { new Reward(RewardType.era , "2"), new Reward(RewardType.softCurrency  ,"7500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1936, new Vector2(0, -35), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_age_global }, new Vector2[] { new Vector2(-70, -50) }),
            WeatherCondition.good, null, false),

        // 1937
        new Objective(19370, 7000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a fuel station upgrade for a hangar in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarOldFuelStation, AirportEntityType.hangarModernFuelStation }, 2, "AMS" }, 1, "You can now switch game mode in the settings panel. This will switch the mode from your game from story mode to advanced mode.", AMCore.Instance.libraries.interfaceGUI.about_switch, null, true),
                new SubObjective(false, "Build a repair station upgrade for the hangar in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarModernRepairStation, AirportEntityType.hangarOldRepairStation  }, 1, "AMS" }, 0, null, null, null, false)
            },
            1937, "Upgrade your maintenance capabilities",
            "Maintenance was carried out at the larger airports RALTAVEL flew to, mainly Amsterdam. Make sure that along their routes, all your airplanes pass an airport with maintenance capabilities.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19380 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency  ,"4000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1937_photo, new Vector2(0, 0), -4, null, null),
            WeatherCondition.good, null, false),


        // 1938
        new Objective(19380, 7500,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 3,500 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 3500 }, 0, null, null, null, false)
            },
            1938, "Earn 2000 credits",
            "Maintenance was carried out at the larger airports RALTAVEL flew to, mainly Amsterdam. Make sure that along their routes, all your airplanes pass an airport with maintenance capabilities.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19390 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency  ,"4000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1938_photo, new Vector2(0, 30), 8, null, null),
            WeatherCondition.good, null, false),

        // 1939
        new Objective(19390, 8000,
            new List<SubObjective>
            {
                new SubObjective(false, "Sell all your aircraft except 5", PlayerObjectiveType.hasMaximumPlanes, new object[] { "all", 5 }, 2, "You can sell an aircraft when an airplane is grounded. A removal dialogue will appear when you press the airplane card. You can ground an airplane by removing connections. To delete an airplane, you must wait until it is not flying between airports.", AMCore.Instance.libraries.interfaceGUI.about_selling, null, false)
            },
            1939, "Wartime operations",
            "RALTAVEL did not fly in Europe during World War II. Many airplanes were used for emergency transport or were lost during the conflict. Certain routes were maintained, such as the one from England (Bristol) to Lisbon.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19460 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency  ,"5") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1939_photo, new Vector2(0, 0), -2, null, null),
            WeatherCondition.good, null, false),


        // 1946
        new Objective(19460, 8500,
            new List<SubObjective>
            {
                new SubObjective(false, "Purchase landing rights to New York", PlayerObjectiveType.hasAirport, new object[] { "NYC" }, 2, "In the bottom right corner, you can tap on the inventory button. Here you can buy planes and landing rights to destinations. Choose destinations and purchase landing rights to New York.", null, null, false)
            },
            1946, "Create a transatlantic connection",
            "After the war, RALTAVEL was the first continental European airline to launch transatlantic routes, the first being from Amsterdam to New York.",
            null, "21 May 1946",
            "Start of scheduled service between Amsterdam and New York with the Douglas DC-4 'Rotterdam'.",
            null, null, null, null,
            true, false, false, true, false,
            new int[] { 19470 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "DC6") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1946_photo, new Vector2(0, 0), 3, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, -50) }),
            WeatherCondition.good, null, false),

        // 1947
        new Objective(19470, 9000,
            new List<SubObjective>
            {
                new SubObjective(false, "Purchase a Douglas DC-6 airplane", PlayerObjectiveType.hasAirplanes, new object[] { "DC6", 1 }, 2, "To purchase airplanes, tap on the inventory  button. Once in the airplane inventory, purchase a DC-6.", AMCore.Instance.libraries.interfaceGUI.about_shop, null, false),
                new SubObjective(false, "Have a plane flying between New York and Amsterdam", PlayerObjectiveType.hasConnectionBetween, new object[] { "AMS", "NYC" }, 0, null, null, null, false)
            },
            1947, "Expand your network in the Americas",
            "America is the spiritual home of air travel. Expand your operations here to become a world-class airline.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19480 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),


        // 1948
        new Objective(19480, 9500,
            new List<SubObjective>
            {
                new SubObjective(false, "Own more than 10 airplanes", PlayerObjectiveType.hasAirplanesTotal, new object[] { 10 }, 2, "The speed and range of an airplane are indicated in the airplane card and in the shop. Make sure you don't use expensive large aircraft for short and minor flights, since the costs of these larger planes are much higher.", AMCore.Instance.libraries.interfaceGUI.about_airplane, null, false),
                new SubObjective(false, "Earn 3500 money", PlayerObjectiveType.hasCreditsEarned, new object[] { 3500 }, 2, "The speed and range of an airplane are indicated in the airplane card and in the shop. Make sure you don't use expensive large aircraft for short and minor flights, since the costs of these larger planes are much higher.", AMCore.Instance.libraries.interfaceGUI.about_airplane, null, false)
            },
            1948, "Expand your global network",
            "Introduce multiple transatlantic flights and achieve a full global network.",
            null, null, null, null, "1948",
            "RALTAVEL becomes the first airline in the world to offer 5 different transatlantic routes.",
            null, true, false, false, true, false,
            new int[] { 19490 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "CV240") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1948, new Vector2(0, 0), 4, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, -50) }),
            WeatherCondition.good, null, false),

        // 1949
        new Objective(19490, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 7,500 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 7500 }, 0, null, null, null, false)
            },
            1949, "Prosper during a stormy summer",
            "Operating during stormy seasons puts a huge strain on air flight operations.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19500 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1949, new Vector2(0, 0), -7, null, null),
            WeatherCondition.rain, new string[] { "AMS", "PAR", "GVA", "VIE", "BER", "CPA", "OSL", "STO", "HEL", "IEV", "MOW" }, false),
        // 1950
        new Objective(19500, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a modern air traffic control tower in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.controlTowerModern }, 1, "AMS" }, 0, null, null, null, false)
            },
            1950, "Build a modern ATC in Amsterdam",
            "The renovation of Schiphol Airport began in 1947. You can now build modern air traffic control towers (ATCs), which make it possible to build modern upgrades.",
            null, null, null, null, "1950",
            "RALTAVEL introduces the Delftware miniature houses. On board First Class passengers are presented with a porcelain house containing Dutch gin. Over the years, the miniature houses have become desirable collectors' items.",
            null, true, false, false, true, false,
            new int[] { 19510 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "L1049"), new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1950, new Vector2(-30, 0), 4, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 80) }),
            WeatherCondition.good, null, false),
        // 1951
        new Objective(19510, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Purchase landing rights to Sydney", PlayerObjectiveType.hasAirport, new object[] { "SYD" }, 0, null, null, null, false)
            },
            1951, "Add Sydney to your network",
            "RALTAVEL started flying to Australia in 1951. Match this achievement.",
            null, null, null, null, "1951",
            "RALTAVEL starts flying to the only corner of the world that was not yet covered by its network: Australia.",
            null, true, false, false, true, false,
            new int[] { 19520 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency, "10") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1951_photo, new Vector2(20, 0), -1, null, null),
            WeatherCondition.good, null, false),
        // 1952
        new Objective(19520, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Add a transit centre to Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.transitCenter }, 1, "AMS" }, 0, null, null, null, false),
                new SubObjective(false, "Add a service centre to Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.serviceCenter }, 1, "AMS" }, 0, null, null, null, false),
                new SubObjective(false, "Add a security centre to Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.securityCenter }, 1, "AMS" }, 0, null, null, null, false)
            },
            1952, "Add a transit centre to Amsterdam",
            "Bigger airplanes mean more passengers. You need to improve transit means at your airports.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19530 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1953
        new Objective(19530, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have at least 8 airports in your network", PlayerObjectiveType.hasAirportTotal, new object[] { 8 }, 0, null, null, null, false),
                new SubObjective(false, "Have at least 8 airports with happiness > 80%", PlayerObjectiveType.hasAirportByHappyness, new object[] { 8, HappinessClassification.happy }, 0, null, null, null, false)
            },
            1953, "Add a service centre to Amsterdam",
            "As people became more comfortable with air travel, they demanded and expected better service. RALTAVEL has always been able to provide top-quality ground and air service.",
            null, null, null, null, "1953",
            "The RALTAVEL Works Council is established. At the time, it was quite exceptional for a company to have an internal organisation representing the interests of its employees.",
            null, true, false, false, true, false,
            new int[] { 19540 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1954
        new Objective(19540, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Spend 10,000 credits", PlayerObjectiveType.hasCreditsSpend, new object[] { 10000 }, 0, null, null, null, false)
            },
            1954, "Add a security centre to Amsterdam",
            "More airplanes make high-standard safety services necessary. This improves the speed of service, since safety can be handled better and more efficiently.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19550 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1954_photo, new Vector2(0, 0), 4, null, null),
            WeatherCondition.good, null, false),
        // 1955
        new Objective(19550, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a radar upgrade in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.controlTowerRadarExpansion }, 1, "AMS" }, 1, "Radar upgrades will reduce the impact of foggy weather on your airports.", null, null, false)
            },
            1955, "Learn about radar upgrades",
            "Radars first became available to airports in the 1950s. This reduced the effect of foggy weather and mist.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19560 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1955_photo1, new Vector2(0, 0), -6, null, null),
            WeatherCondition.good, null, false),
        // 1956
        new Objective(19560, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have a total of 15 airplanes in your fleet", PlayerObjectiveType.hasAirplanesTotal, new object[] { 15 }, 0, null, null, null, false)
            },
            1956, "Upgrade your fleet",
            "A big airline needs a lot of airplanes. Make sure you have at least 15 of them in your fleet.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19570 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1956_photo1, new Vector2(0, 0), 2, null, null),
            WeatherCondition.good, null, false),
        // 1957
        new Objective(19570, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Upgrade Amsterdam with a reinforced runway", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.runwayReinforced }, 1, "AMS" }, 0, null, null, null, false)
            },
            1957, "Prepare for a new age",
            "In a few years, you'll need to get ready for jet aircraft. These much larger and heavier planes require a reinforced runway.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19580 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency, "15") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1958
        new Objective(19580, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Create a flight between Amsterdam and Tokyo", PlayerObjectiveType.hasConnectionBetween, new object[] { "AMS", "TYO" }, 0, null, null, null, false)
            },
            1958, "Reinforce your runways",
            "Heavier aircraft demand that every airport has a reinforced runway.",
            null, null, null, null, "1 November 1958",
            "RALTAVEL launches its Amsterdam-Tokyo service via the North Pole using the Douglas DC-7 'Carabische Zee'.",
            null, true, false, false, true, false,
            new int[] { 19590 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "10000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1958_photo, new Vector2(0, 0), 3, null, null),
            WeatherCondition.good, null, false),
        // 1959
        new Objective(19590, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 5 airplanes flying between Amsterdan and New York", PlayerObjectiveType.hasMultipleConnectionsFromTo, new object[] { "AMS", "NYC", 4 }, 0, null, null, null, false)
            },
            1959, "Customs",
            "As international air travel grows, you will need dedicated customs upgrades to function efficiently.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19600 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1960
        new Objective(19600, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 20,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 20000 }, 0, null, null, null, false)
            },
            1960, "Ready yourself for the Jet Age",
            "Jet planes are expensive and you need to be ready to finance these purchases. Earn enough money to have a solid financial base.",
            null, null, null, null, "March 1960",
            "RALTAVEL enters the Jet Age with the introduction of the Douglas DC-8. In the space of 50 years, aircraft have evolved from adventurous flying machines into a comfortable and reliable mode of transport.",
            null, true, false, false, true, false,
            new int[] { 19610 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "DC8"), new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1960_photo, new Vector2(0, 0), 2, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 80) }),
            WeatherCondition.good, null, false),
        // 1961
        new Objective(19610, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 2 Douglas DC-8's in flight", PlayerObjectiveType.hasPlane, new object[] { "DC8", 2 }, 0, null, null, null, false),
                new SubObjective(false, "Have 2 Dougles DC-8's making profit", PlayerObjectiveType.hasPlaneAndMakingProfit, new object[] { "DC8", 2 }, 0, null, null, null, false)
            },
            1961, "Own 2 Douglas DC-8 aircraft",
            "The DC-8 ushered in the Jet Age. Having enough of these airplanes means you can unlock a new stage in the history of RALTAVEL.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19620 },
            new RewardData(new Reward[] { new Reward(RewardType.era, "3"), new Reward(RewardType.softCurrency, "10000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1961_photo, new Vector2(0, -35), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_age_jet }, new Vector2[] { new Vector2(270, 340) }),
            WeatherCondition.good, null, false),
        // 1962
        new Objective(19620, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a modern hangar in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarModern }, 1, "AMS" }, 0, null, null, null, false)
            },
            1962, "Build a modern hangar in Amsterdam",
            "You can't maintain a large jet like the DC-8 with old hangars because they just don't fit! You will need to build modern hangars to support your new jet fleet.",
            null, null, null, null, "1962",
            "David Ogilvy, the renowned advertising guru, adds the pay-off 'Reliable' to RALTAVEL's advertising. ",
            null, true, false, false, true, false,
            new int[] { 19630 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1963
        new Objective(19630, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 2 direct flights from Amsterdam to Jakarta", PlayerObjectiveType.hasMultipleConnectionsFromTo, new object[] { "AMS", "JKT", 2 }, 0, null, null, null, false)
            },
            1963, "Straight to Jakarta",
            "As we now have unlocked jet planes, we can setup direct flights from Amsterdam to Jakarta.",
            null, null, null, null, "1963",
            "Design expert F.H.K. Henrion adds the crown to the RALTAVEL logo.",
            null, true, false, false, true, false,
            new int[] { 19640 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "15000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1964
        new Objective(19640, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a train station in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.trainStation }, 1, "AMS" }, 0, null, null, null, false),
                new SubObjective(false, "Build a taxi station in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.transitTaxiStation }, 1, "AMS" }, 0, null, null, null, false)
            },
            1964, "Mass transit",
            "Modern airports are connected to all forms of transportation, not just air travel.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19650 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1965
        new Objective(19650, 10000,
            new List<SubObjective>
            {
              new SubObjective(false, "Build a catering station in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.serviceCenterCatering }, 1, "AMS" }, 0, null, null, null, false),
              new SubObjective(false, "Build a cleaning station in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.serviceCenterCleaning }, 1, "AMS" }, 0, null, null, null, false)
            },
            1965, "Upgrade to a new standard",
            "Modern terminals offer excellent service. You should contemplate upgrading your airports with all kinds of services.",
            null, null, null, null, "11 May 1965",
            "RALTAVEL is the first airline to make use of jet engines and metal propellers.",
            null, true, false, false, true, false,
            new int[] { 19660 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1965_photo, new Vector2(0, 0), -3, null, null),
            WeatherCondition.good, null, false),
        // 1966
        new Objective(19660, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a shopping centre in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.shoppingCenter }, 1, "AMS" }, 0, null, null, null, false)
            },
            1966, "Let's shop",
            "While you're shopping for new aircraft and airports, why not let your passengers shop at the airport?",
            null, null, null, null, "January 1966",
            "Introduction of the first issue of Holland Herald, the oldest inflight magazine in the world, still published under its original name. Up to now, over 550 editions have been published.",
            null, true, false, false, true, false,
            new int[] { 19670 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1967
        new Objective(19670, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Amsterdam has a 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "AMS" }, 0, null, null, null, false)
            },
            1967, "Service the jet set",
            "Your passengers might be getting tired of standard service. The jet set wants top-quality service. Increase popularity by building some new entertainment buildings like a Hotel or a Theatre.",
            null, null, null, null, "April 1967",
            "RALTAVEL moves to its new operational base at Schiphol-Centre. An ultra-modern international airport featuring a revolutionary design. To this day, Schiphol has been repeatedly voted best airport in Europe and the world.",
            null, true, false, false, true, false,
            new int[] { 19680 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "10000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1967_photo2, new Vector2(0, 0), -6, null, null),
            WeatherCondition.good, null, false),
        // 1968
        new Objective(19680, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Upgrade a Modern hanger with a de-icing station in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarModernDeicingStation }, 1, "AMS" }, 0, null, null, null, false)
            },
            1968, "Snow storm",
            "With the advent of modern aircraft maintenance, de-icing became standard procedure. This allows for your planes to fly during snowy weather.",
            null, null, null, null, "1968",
            "RALTAVEL's posters win a 'Lamp' award, the most prestigious Dutch advertising prize.",
            null, true, false, false, true, false,
            new int[] { 19690 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "DC10"), new Reward(RewardType.softCurrency, "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 70), 2, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(250, -50) }),
            WeatherCondition.snow, new string[] { "AMS", "PAR", "GVA", "VIE", "BER", "CPA", "OSL", "STO", "HEL", "IEV", "MOW" }, false),
        // 1969
        new Objective(19690, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build a museum in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.museum }, 1, "AMS" }, 0, null, null, null, false)
            },
            1969, "Making history",
            "After 50 years, your airline has made history. Why not celebrate with your own museum?",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19700 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1969_photo1, new Vector2(0, 0), -7, null, null),
            WeatherCondition.good, null, false),
        // 1970
        new Objective(19700, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have your entire fleet de-iced", PlayerObjectiveType.hasNoAirplanesWithIcing, null, 0, null, null, null, false)
            },
            1970, "De-icing properly",
            "Having build a de-icing station in Amsterdam, we now need to make sure all our airplanes are fully de-iced. Try building de-icing stations on your airports where a lot of iced planes are landing.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19710 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1970_photo, new Vector2(0, -30), 6, null, null),
            WeatherCondition.good, null, false),
        // 1971
        new Objective(19710, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 100,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 100000 }, 0, null, null, null, false)
            },
            1971, "Prepare for the Jumbo",
            "The 747 is coming, a wide-body aircraft that has revolutionised air travel. Make sure you have enough financial resources.",
            null, null, null, null, "1971",
            "February 1971: The Wide-Body Age begins with the arrival of the Boeing 747-206B.\n\n1 March 1971: RALTAVEL Head Office opens in Amstelveen, south of Amsterdam.",
            null, true, false, false, true, false,
            new int[] { 19720 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "B747") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 50), -3, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 220) }),
            WeatherCondition.good, null, false),
        // 1972
        new Objective(19720, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 1 Boeing 747 aircraft in service", PlayerObjectiveType.hasPlane, new object[] { "B747", 1 }, 0, null, null, null, false)
            },
            1972, "The modern age",
            "With a fleet of 747 aircraft, your airline has truly reached the modern age.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19730 },
            new RewardData(new Reward[] { new Reward(RewardType.era, "4"), new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, -35), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_age_modern }, new Vector2[] { new Vector2(380, 320) }),
            WeatherCondition.good, null, false),
        // 1973
        new Objective(19730, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Build corporate offices in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.corporateOffice }, 1, "AMS" }, 0, null, null, null, false)
            },
            1973, "Welcome to the modern age",
            "In 1967, RALTAVEL started building a state-of-the-art corporate headquarters. It's time your airline also had its own headquarters.",
            null, null, null, null, "1973",
            "The term 'reliable' is used as an ongoing pay-off and is incorporated into the advertising slogan: 'RALTAVEL. The reliable airline of those surprising Dutch.'",
            null, true, false, false, true, false,
            new int[] { 19740 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency , "2500"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1974
        new Objective(19740, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "New York has 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "NYC" }, 0, null, null, null, false),
                new SubObjective(false, "Have New York connected to 5 other airports", PlayerObjectiveType.hasConnectionFrom, new object[] { ObjectiveConnectionsType.all , "NYC" , 5 }, 0, null, null, null, false)
            },
            1974, "Upgrading The Big Apple",
            "It looks like Amsterdam is running well. Time to focus on our next big hub: New York.",
            null, null, null, null, "1974",
            "RALTAVEL introduces special Full Fare Facilities (FFF) for customers who have paid the highest Economy Class fare. This service is the precursor to RALTAVEL's renowned Business Class product.",
            null, true, false, false, true, false,
            new int[] { 19750 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1975
        new Objective(19750, 10000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have all your airplanes fully maintained", PlayerObjectiveType.hasAllAirplanesMaintained, new object[] { 80f }, 0, null, null, null, false)
            },
            1975, "Maintained airplanes",
            "A well maintained fleet is one of RALTAVEL's top priorities. Look out for smoking airplanes on the globe or take a look in your airplane inventory. Build hangars and upgrade them with repairs stations on the airports they land on. Your airplanes will be fixed the next time they land.",
            null, null, null, null, "1975",
            "November 1975: The introduction of the Boeing 747-306B Combi to the fleet marks an important milestone for RALTAVEL cargo transportation.",
            null, true, false, false, true, false,
            new int[] { 19760 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1975_photo, new Vector2(0, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1976
        new Objective(19760, 10000,
            new List<SubObjective>
            {
              new SubObjective(false, "Earn 175,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 175000 }, 0, null, null, null, false)
            },
            1976, "Earn some money",
            "Having a fully maintained fleet, we can now take advantage of this. You can also try to invest in new airplanes to make profit faster.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19770 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_1976_photo1, new Vector2(0, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1977
        new Objective(19770, 10000,
            new List<SubObjective>
            {
              new SubObjective(false, "Build a fitness spa in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.fitnessSpa }, 1, "AMS" }, 0, null, null, null, false)
            },
            1977, "Relax and fly",
            "Your passengers could do with a more relaxing environment. Why don't you invest in a fitness spa?",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19780 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency , "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1978
        new Objective(19780, 10000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have 3 airports with a 5 stars popularity", PlayerObjectiveType.hasTotalAirportsWithPopularity , new object[] { 4, 3 }, 0, null, null, null, false)
            },
            1978, "Popular airports",
            "Having popular airports in your network is important. Make sure you upgrade your airports with service buildings so they stay popular over the years.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19790 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1979
        new Objective(19790, 10000,
            new List<SubObjective>
            {
              new SubObjective(false, "Tokyo has 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "TYO" }, 0, null, null, null, false),
              new SubObjective(false, "Have Tokyo connected to 5 other airports", PlayerObjectiveType.hasConnectionFrom, new object[] { ObjectiveConnectionsType.all , "TYO", 5 }, 0, null, null, null, false)
            },
            1979, "The Rising Sun",
            "Now that we've got hubs in Europe and North America, it's time to build a stronger presence in the east.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19800 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1980
        new Objective(19800, 11000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have your entire fleet de-iced", PlayerObjectiveType.hasNoAirplanesWithIcing, null, 0, null, null, null, false)
            },
            1980, "Checking the de-icing",
            "With all these modern jet airplanes we need to be aware we properly de-ice them. Try building de-icing stations on the airports where lots of iced planes land.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19810 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "20000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1981
        new Objective(19810, 12000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 4 airports with a 5 stars popularity", PlayerObjectiveType.hasTotalAirportsWithPopularity, new object[] { 4, 4 }, 0, null, null, null, false)
            },
            1981, "Upgrading our destinations",
            "Our passengers are expecting more service as the years go by. We need to keep upgrading our airports with service building in order to satisfy our customers.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19820 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.rain, new string[] { "AMS", "PAR", "GVA", "VIE", "BER", "CPA", "OSL", "STO", "HEL", "IEV", "MOW" }, false),
        // 1982
        new Objective(19820, 13000,
            new List<SubObjective>
            {
              new SubObjective(false, "Spend 150,000 credits", PlayerObjectiveType.hasCreditsSpend, new object[] { 150000 }, 0, null, null, null, false)
            },
            1982, "Having fun",
            "With all these popular destinations in our network we can afford to spend some of our capital. Try investing in creating new popular destinations and setting up flights between them.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19830 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "A310") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, -50) }),
            WeatherCondition.good, null, false),
        // 1983
        new Objective(19830, 14000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have 2 Airbus A310 airplanes in your network", PlayerObjectiveType.hasPlane, new object[] { "A310", 2 }, 0, null, null, null, false)
            },
            1983, "A modern fleet",
            "You will need to invest in new planes regularly.",
            null, null, null, null, "1983",
            "RALTAVEL introduces a new ladies' uniform designed by the house of Nina Ricci.",
            null, true, false, false, true, false,
            new int[] { 19840 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1984
        new Objective(19840, 16000,
            new List<SubObjective>
            {
              new SubObjective(false, "Earn 250,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 250000 }, 0, null, null, null, false)
            },
            1984, "Make money",
            "You need a healthy financial base for the future.",
            null, null, null, null, "1984",
            "The entire RALTAVEL workforce gathers in a huge hangar for a session motivating them to help make RALTAVEL one of the top 3 airlines in the world. Captained by Joost Varenkamp, the grandson of Hendrik Varenkamp.",
            null, true, false, false, true, false,
            new int[] { 19850 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "10000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1985
        new Objective(19850, 18000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have 14 airports in your network", PlayerObjectiveType.hasAirportTotal, new object[] { 14 }, 0, null, null, null, false)
            },
            1985, "Expand your network",
            "You can now cover the globe, so expand your landing rights to new and exciting destinations.  Airports with more outgoing connections will be more popular.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19860 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1986
        new Objective(19860, 20000,
            new List<SubObjective>
            {
              new SubObjective(false, "Add Mexico City to your network", PlayerObjectiveType.hasAirport, new object[] { "MEX" }, 0, null, null, null, false),
              new SubObjective(false, "Add Aruba to your network", PlayerObjectiveType.hasAirport, new object[] { "AUA" }, 0, null, null, null, false)
            },
            1986, "Beach party",
            "Your passengers might enjoy a trip to the sun.",
            null, null, null, null, "1986",
            "RALTAVEL is voted 'Airline of the Year'. ",
            null, true, false, false, true, false,
            new int[] { 19870 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "B737") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(300, 300) }),
            WeatherCondition.good, null, false),
        // 1987
        new Objective(19870, 22000,
            new List<SubObjective>
            {
              new SubObjective(false, "Own 25 profitable airplanes", PlayerObjectiveType.hasPlaneByMoneyMaking, new object[] { MoneyMakingClassification.profitable, 25 }, 0, null, null, null, false)
            },
            1987, "Turning a profit",
            "Every airplane is either profitable or loss-making. This is indicated by a green or red money icon.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19880 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency , "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1988
        new Objective(19880, 24000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have at least 10 airports with happiness > 80%", PlayerObjectiveType.hasAirportByHappyness, new object[] { 10, HappinessClassification.happy }, 0, null, null, null, false)
            },
            1988, "First Class passengers",
            "Add more service buildings to increase happiness rating of the passengers. This will prompt more first class passengers to travel with your airline.",
            null, null, null, null, "1988",
            "When the Dutch national football team won the European Cup, RALTAVEL for once replaced its blue with orange in honour of these national heroes.",
            null, true, false, false, true, false,
            new int[] { 19890 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1989
        new Objective(19890, 26000,
            new List<SubObjective>
            {
              new SubObjective(false, "Rio de Janeiro has 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "RIO" }, 0, null, null, null, false),
              new SubObjective(false, "Have Rio de Janeiro connected to 3 other airports", PlayerObjectiveType.hasConnectionFrom, new object[] { ObjectiveConnectionsType.all , "RIO", 3 }, 0, null, null, null, false)
            },
            1989, "South America coming up",
            "Passengers are asking for more exotic destinations and Rio de Janeiro seems like the perfect place. Build up a strong presence here.",
            null, null, null, null, "1989",
            "A week after the fall of the Berlin Wall, RALTAVEL launches service to Dresden in the former DDR.",
            null, true, false, false, true, false,
            new int[] { 19900 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1990
        new Objective(19900, 28000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have all your airplanes fully maintained", PlayerObjectiveType.hasAllAirplanesMaintained, new object[] { 80f }, 0, null, null, null, false)
            },
            1990, "Maintenance",
            "In these modern times we need to make sure all our airplanes are reliable.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19910 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1991
        new Objective(19910, 30000,
            new List<SubObjective>
            {
              new SubObjective(false, "Amsterdam has a 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "AMS" }, 0, null, null, null, false)
            },
            1991, "Upgrade Amsterdam",
            "As the years go by our customers want more luxury and service. Make sure Amsterdam keeps up with the demands.",
            null, null, null, null, "1991",
            "RALTAVEL is the first airline on the European continent to launch a customer loyalty programme. It is called 'Flying Dutchman'.",
            null, true, false, false, true, false,
            new int[] { 19920 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1992
        new Objective(19920, 35000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have at least 15 airports with happiness > 80%", PlayerObjectiveType.hasAirportByHappyness, new object[] { 15, HappinessClassification.happy }, 0, null, null, null, false)
            },
            1992, "Keep them happy",
            "Customer satisfaction is our most important task.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 19930 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1993
        new Objective(19930, 40000,
            new List<SubObjective>
            {
              new SubObjective(false, "Earn 250,000 credits in a foggy season", PlayerObjectiveType.hasCreditsEarned, new object[] { 250000 }, 0, null, null, null, false)
            },
            1993, "Foggy season",
            "Fog is playing havoc with your services. Deal with the disruptions.",
            null, null, null, null, "1993",
            "For the first time in its history, RALTAVEL transports more than 10 million passengers in a single year. Since its first flight on 17 May 1920, RALTAVEL has carried more than 155 million passengers.",
            null, true, false, false, true, false,
            new int[] { 19940 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "10000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.fog, new string[] { "AMS", "PAR", "LON", "BER", "HEL", "OSL", "CPH", "MOW", "NYC", "YYZ" }, true),
        // 1994
        new Objective(19940, 45000,
            new List<SubObjective>
            {
              new SubObjective(false, "Own at least 25 airplanes", PlayerObjectiveType.hasPlane, new object[] { "all", 25, false, false }, 0, null, null, null, false)
            },
            1994, "Bigger fleets",
            "Your fleet is growing. Make sure it's large enough to service your network.",
            null, null, null, null, "1994",
            "RALTAVEL and Northwest Airlines introduce World Business Class.",
            null, true, false, false, true, false,
            new int[] { 19950 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "25000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1995
        new Objective(19950, 50000,
            new List<SubObjective>
            {
                new SubObjective(false, "Add Singapore to your network", PlayerObjectiveType.hasAirport, new object[] { "SIN" }, 0, null, null, null, false),
                new SubObjective(false, "Add Beijiing to your network", PlayerObjectiveType.hasAirport, new object[] { "BJS" }, 0, null, null, null, false)
            },
            1995, "Asian tigers",
            "You need to focus on the Asian market. Add more destinations in Asia.",
            null, null, null, null, "1995",
            "RALTAVEL introduces the Boeing 767-300ER.",
            null, true, false, false, true, false,
            new int[] { 19960 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "B767") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(50, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(300, 320) }),
            WeatherCondition.good, null, false),
        // 1996
        new Objective(19960, 55000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 500,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 500000 }, 0, null, null, null, false)
            },
            1996, "Make money",
            "You need a healthy financial base for the future.",
            null, null, null, null, "1996",
            "RALTAVEL acquires 26% share in Kenya Airways.",
            null, true, false, false, true, false,
            new int[] { 19970 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "100000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1997
        new Objective(19970, 60000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 8 airports with a 5 star popularity", PlayerObjectiveType.hasTotalAirportsWithPopularity, new object[] { 4, 8 }, 0, null, null, null, false)
            },
            1997, "Upgrading our destinations",
            "By investing in our destinations we can make them more popular. And popular airports attract even more passengers.",
            null, null, null, null, "1997",
            "RALTAVEL and Northwest Airlines sign a long-term commercial and operational joint-venture agreement.",
            null, true, false, false, true, false,
            new int[] { 19980 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "25000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 1998
        new Objective(19980, 65000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 250,000 credits during a season of rough weather", PlayerObjectiveType.hasCreditsEarned, new object[] { 250000 }, 0, null, null, null, false)
            },
            1998, "Stormy summer III",
            "Instrument landing systems (ILS) help airplanes to safely land and take off, even in the worst of weather.",
            null, null, null, null, "1998",
            "The Flying Dutchman loyalty programme welcomes its millionth member.",
            null, true, false, false, true, false,
            new int[] { 19990 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.rain, new string[] { "AMS", "PAR", "LON", "BER", "HEL", "OSL", "CPH", "MOW", "NYC", "YYZ" }, true),
        // 1999
        new Objective(19990, 70000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 500,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 500000 }, 0, null, null, null, false)
            },
            1999, "Make money",
            "You need a healthy financial base for the future.",
            null, null, null, null, "1999",
            "Establishment of RALTAVEL AirCares, a PR and fundraising platform for charities that support underprivileged children around the world.",
            null, true, false, false, true, false,
            new int[] { 20000 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2000
        new Objective(20000, 80000,
            new List<SubObjective>
            {
                new SubObjective(false, "Spend 300,000 credits", PlayerObjectiveType.hasCreditsSpend, new object[] { 300000 }, 0, null, null, null, false)
            },
            2000, "Time to invest",
            "We're making profit and it's time to make some investments. Go buy some landings rights or expand your fleet!",
            null, null, null, null, "2000",
            "RALTAVEL presents a new men's uniform for the first time in 27 years. ",
            null, true, false, false, true, false,
            new int[] { 20010 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2001
        new Objective(20010, 85000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have your entire fleet de-iced", PlayerObjectiveType.hasNoAirplanesWithIcing, null, 0, null, null, null, false)
            },
            2001, "Higher altitudes",
            "Planes are flying higher than ever. Be sure to de-ice them properly.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20020 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2002
        new Objective(20020, 90000,
            new List<SubObjective>
            {
                new SubObjective(false, "Dubai has 5 star popularity rating", PlayerObjectiveType.hasAirportPopularity, new object[] { 4, "DXB" }, 0, null, null, null, false),
                new SubObjective(false, "Have Dubai connected to 3 other airports", PlayerObjectiveType.hasConnectionFrom, new object[] { ObjectiveConnectionsType.all , "DXB", 3 }, 0, null, null, null, false)
            },
            2002, "A hub in the Middle East",
            "It looks like Dubai could become an important hub in the Middle East region.",
            null, null, null, null, "2002",
            "RALTAVEL announces the first phase of a fleet renewal programme for its intercontinental aircraft.",
            null, true, false, false, true, false,
            new int[] { 20030 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2003
        new Objective(20030, 95000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 4 maintenance hangars in Amsterdam", PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[]{ AirportEntityType.hangarModern, AirportEntityType.hangarOld }, 4, "AMS" }, 0, null, null, null, false)
            },
            2003, "Major maintenance",
            "The more maintenance buildings you have, the lower your maintenance costs.",
            null, null, null, null, "2003",
            "The first female captain for the Boeing 747-400 completes her training and returns to active service. RALTAVEL now has female captains working on all its aircraft types.",
            null, true, false, false, true, false,
            new int[] { 20040 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "5000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2004
        new Objective(20040, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 500,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 500000 }, 0, null, null, null, false)
            },
            2004, "A profitable network",
            "You need a healthy financial base for the future.",
            null, null, null, null, "2004",
            "Air France and RALTAVEL agree to merge and aim to build Europe's most successful airline group.",
            null, true, false, false, true, false,
            new int[] { 20050 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "B777") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(-20, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(0, 0) }),
            WeatherCondition.good, null, false),
        // 2005
        new Objective(20050, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Own 3 Boeing 777-300ER airplanes", PlayerObjectiveType.hasAirplanesTotal, new object[] { "B777" ,3 }, 0, null, null, null, false)
            },
            2005, "The new 777-300ER",
            "Having unlocked the new Boeing 777-300ER, let's add them to our fleet.",
            null, null, null, null, "2005",
            "Air France RALTAVEL is named Airline of the Year 2005 by the leading international aviation magazine Air Transport.",
            null, true, false, false, true, false,
            new int[] { 20060 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2006
        new Objective(20060, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Own 35 profitable airplanes", PlayerObjectiveType.hasPlaneByMoneyMaking, new object[] { MoneyMakingClassification.profitable, 35 }, 0, null, null, null, false)
            },
            2006, "Making profit",
            "Make sure that we have a decent amount of airplanes making a profit.",
            null, null, null, null, "2006",
            "RALTAVEL becomes the world's first airline to introduce self-service transfer machines.",
            null, true, false, false, true, false,
            new int[] { 20070 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "75000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),

        // 2007
        new Objective(20070, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 1,000,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 1000000 }, 0, null, null, null, false)
            },
            2007, "A profitable network",
            "You need a healthy financial base for the future.",
            null, null, null, null, "2007",
            "RALTAVEL begins a unique partnership with the Worldwide Fund for Nature. Reaching agreements on limiting CO2 emissions, the 2 partners aim to spread the word that there are alternative ways of doing business, even for the airline industry.",
            null, true, false, false, true, false,
            new int[] { 20080 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2008
        new Objective(20080, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 500,000 credits during a season of rough weather", PlayerObjectiveType.hasCreditsEarned, new object[] { 500000 }, 0, null, null, null, false)
            },
            2008, "Stormy summer IV",
            "Instrument landing systems (ILS) help airplanes to safely land and take off, even in the worst of weather.",
            null, null, null, null, "2008",
            " First scheduled flight to Edinburgh with an Embraer 190 by RALTAVEL Cityhopper.",
            null, true, false, false, true, false,
            new int[] { 20090 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "E190") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(320, 280) }),
            WeatherCondition.snow, new string[] { "AMS", "PAR", "LON", "BER", "HEL", "OSL", "CPH", "MOW", "NYC", "YYZ" }, true),


        // 2009
        new Objective(20090, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 10 airports with a 5 stars popularity", PlayerObjectiveType.hasTotalAirportsWithPopularity, new object[] { 4, 10 }, 0, null, null, null, false)
            },
            2009, "Popular destinations",
            "In order to keep growning we have got to keep our destinations popular.",
            null, null, null, null, "2009",
            "RALTAVEL and Air France jointly introduce the digital boarding pass. Passengers can now also check in with their cell phone, PDA or Blackberry.",
            null, true, false, false, true, false,
            new int[] { 20100 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "2500") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2010
        new Objective(20100, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Earn 1,000,000 credits", PlayerObjectiveType.hasCreditsEarned, new object[] { 1000000 }, 0, null, null, null, false)
            },
            2010, "Make money",
            "You need a healthy financial base for the future.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20110 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "50000"), new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2011
        new Objective(20110, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have a flight between New York and Los Angeles", PlayerObjectiveType.hasConnectionBetween, new object[] { "NYC" , "LAX" }, 0, null, null, null, false),
                new SubObjective(false, "Have a flight between Houston and New York", PlayerObjectiveType.hasConnectionBetween, new object[] { "NYC", "HOU" }, 0, null, null, null, false),
                new SubObjective(false, "Have a flight between Los Angeles and Houston", PlayerObjectiveType.hasConnectionBetween, new object[] { "HOU" , "LAX"}, 0, null, null, null, false)
            },
            2011, "Flying in the USA",
            "RALTAVEL started in Europe, but the United States are at least as important to RALTAVEL. Try building up a strong presence in North America.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20120 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "B787") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, 300) }),
            WeatherCondition.good, null, false),
        // 2012
        new Objective(20120, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 10 Boeing 787 airplanes in your fleet", PlayerObjectiveType.hasPlane, new object[] { "B787", 10 }, 0, null, null, null, false),
                new SubObjective(false, "Have 5 Embraer 190 airplanes in your fleet", PlayerObjectiveType.hasPlane, new object[] { "E190", 5 }, 0, null, null, null, false)
            },
            2012, "More efficient fleet",
            "Make sure your fleet has the most modern and cost-effective airplanes.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20130 },
            new RewardData(new Reward[] { new Reward(RewardType.airplaneUnlock, "A330") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(0, 0), 0, new string[] { AMCore.Instance.libraries.interfaceGUI.unlock_new_plane }, new Vector2[] { new Vector2(-50, -50) }),
            WeatherCondition.good, null, false),
        // 2013
        new Objective(20130, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have 18 airports in your network", PlayerObjectiveType.hasAirportTotal, new object[] { 18 }, 0, null, null, null, false)
            },
            2013, "Prepare for the future",
            "You will need a large network to be prepared for the future.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20140 },
            new RewardData(new Reward[] { new Reward(RewardType.hardCurrency, "20") }, false, false, false, null, null, null),
            null, null, null,
            new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, new Vector2(80, 0), 0, null, null),
            WeatherCondition.good, null, false),
        // 2014
        new Objective(20140, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "Have all your airplanes fully maintained", PlayerObjectiveType.hasAllAirplanesMaintained, new object[] { 80f }, 0, null, null, null, false)
            },
            2014, "Keep up with maintenance",
            "While having a large fleet is awesome, be sure to keep every airplane properly maintained. Build enough repair stations at your airports so that every airplane gets some well deserved attention.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20150 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000000") }, false, false, false, null, null, null),
            null, null, null,
            null,
            WeatherCondition.good, null, false),
        // 2015
        new Objective(20150, 100000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have 15 airports with a 5 stars popularity", PlayerObjectiveType.hasTotalAirportsWithPopularity, new object[] { 4, 15 }, 0, null, null, null, false)
            },
            2015, "Latest trends",
            "Keep up with the latest trends. Ensure that our destinations our popular enough.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20160 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000000") }, false, false, false, null, null, null),
            null, null, null,
            null,
            WeatherCondition.good, null, false),

        // 2016
        new Objective(20160, 100000,
            new List<SubObjective>
            {
              new SubObjective(false, "Have 3 Boeing 787", PlayerObjectiveType.hasPlane, new object[] { "B787", 3, false, false }, 0, null, null, null, false),
              new SubObjective(false, "Have 4 Boeing 777-300ER", PlayerObjectiveType.hasPlane, new object[] { "B777", 3, false, false }, 0, null, null, null, false),
              new SubObjective(false, "Have 3 Airbus A330-300", PlayerObjectiveType.hasPlane, new object[] { "A330", 3, false, false }, 0, null, null, null, false)
            },
            2016, "Modern airplanes",
            "We only want the best airplanes for our passengers. Ensure our fleet contains some these newest airplanes.",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[] { 20170 },
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000000") }, false, false, false, null, null, null),
            null, null, null,
            null,
            WeatherCondition.good, null, false),

        // 2017
        new Objective(20170, 100000,
            new List<SubObjective>
            {
                new SubObjective(false, "---", PlayerObjectiveType.hasCreditsEarned, new object[] { 1000000 }, 0, null, null, null, false)
            },
            2017, "title",
            "description",
            null, null, null, null, null, null, null,
            true, false, false, true, false,
            new int[0],
            new RewardData(new Reward[] { new Reward(RewardType.softCurrency, "1000000") }, false, false, false, null, null, null),
            null, null, null,
            null,
            WeatherCondition.good, null, false)
    };


    /// <summary>
    /// The body is empty because all work happens in the field initializers, which run before it.
    /// By the time new ObjectiveContent() returns, both bankruptcy and objectives are fully built.
    /// If AMCore.Instance is null when the list initializer reads AMCore.Instance.libraries, a
    /// NullReferenceException is thrown from the constructor and no instance is produced. The
    /// bankruptcy initializer has already run at that point, but the partly built object is lost.
    /// </summary>
    public ObjectiveContent()
    {

    }

    /// <summary>
    /// Collects every list entry's text into one string and logs it in a single call. For each
    /// objective, lines appear in this order: Title, then Description, then a Title and Description
    /// for each sub-objective in turn, then TimelineTitle, then TimelineDescription. Each line is a
    /// key, a semicolon and the value. Keys contain only letters and digits, so the first ';' on a
    /// line always ends the key. For an objective whose ID is 19240, the first line starts
    /// "Objective19240Title;".
    /// </summary>
    public void PrintObjContent()
    {
        // The accumulator starts empty. If the list has no entries, the loop adds nothing and the
        // final log call still runs, with this empty string.
        string text = string.Empty;
        // Walks the list in its stored order, so the output follows list order rather than being
        // sorted by ID. Only the objectives list is visited, so bankruptcy never appears in the
        // output. A null element in the list would throw a NullReferenceException at the first
        // member access below, and nothing would be logged.
        foreach (var item in objectives)
        {
            // t only holds the text gathered so far. The assignment that follows has the same
            // effect as appending to text directly. Each append copies the whole accumulated
            // string, so the work grows with the total output length.
            string t = text;
            // The title has no null check. A null title throws a NullReferenceException at Replace
            // and aborts the whole dump before the log call. Replace turns each newline into the
            // two characters backslash and n, so a value such as "A\nB" is written as A\nB on one
            // line. This keeps one record per line. The trailing '\n' char is converted to a
            // string by the concatenation and ends the record.
            text = t + "Objective" + item.ID + "Title;" + item.title.Replace('\n'.ToString(), "\\n") + '\n';

            // The description is optional: null and zero-length values are both skipped, so that
            // objective gets no Description line. The && short-circuits, so Length is never read
            // on a null description.
            if (item.description != null && item.description.Length > 0)
            {
                t = text;
                // item.ID is turned into text by string concatenation, so an ID of 19240 gives the
                // key "Objective19240Description". The same newline escaping as for the title
                // applies.
                text = t + "Objective" + item.ID + "Description;" + item.description.Replace('\n'.ToString(), "\\n") + '\n';
            }
            // Declared inside the outer loop, so numbering restarts at 1 for every objective. The
            // first sub-objective of each objective is always Sub1.
            int num = 1;
            // Sub-objectives are numbered by their position in the list, not by any stored value.
            // Reordering an objective's SubObjective entries therefore changes which text is
            // written under which key. If subobjectives is null, the foreach throws a
            // NullReferenceException.
            foreach (var subitem in item.subobjectives)
            {
                t = text;
                // task is not null-checked, so every SubObjective needs a non-null task or the
                // dump aborts here. Example: with three sub-objectives under ID 19240, this line
                // produces keys Objective19240Sub1Title, Objective19240Sub2Title and
                // Objective19240Sub3Title.
                text = t + "Objective" + item.ID + "Sub" + num + "Title;" + subitem.task.Replace('\n'.ToString(), "\\n") + '\n';
                // Only null is tested here, not length. An empty advisorText still produces a
                // "Sub<n>Description;" line with nothing after the semicolon. This differs from
                // the objective-level description and tip checks, which also skip empty strings.
                if (subitem.advisorText != null)
                {
                    t = text;
                    // Uses the same num as the title just written, so a sub-objective's title and
                    // description lines always carry the same number.
                    text = t + "Objective" + item.ID + "Sub" + num + "Description;" + subitem.advisorText.Replace('\n'.ToString(), "\\n") + '\n';
                }
                // Incremented after both possible lines are written, so a skipped description does
                // not shift the numbering of later sub-objectives.
                num++;
            }
            // tip_title is written under the key "TimelineTitle". Null and empty values are both
            // skipped, in the same way as the objective description.
            if (item.tip_title != null && item.tip_title.Length > 0)
            {
                t = text;
                // This line comes after all sub-objective lines, so for each objective the
                // Timeline keys always follow the Sub keys.
                text = t + "Objective" + item.ID + "TimelineTitle;" + item.tip_title.Replace('\n'.ToString(), "\\n") + '\n';
            }
            // Checked independently of tip_title, so an objective can produce a
            // TimelineDescription line without a TimelineTitle line, or the reverse.
            if (item.tip_description != null && item.tip_description.Length > 0)
            {
                t = text;
                // The same newline escaping applies, so a value holding two newlines in a row is
                // written with two backslash-n pairs on the same line.
                text = t + "Objective" + item.ID + "TimelineDescription;" + item.tip_description.Replace('\n'.ToString(), "\\n") + '\n';
            }
        }

        // The whole dump is logged in one call at important priority, and only after the loop
        // finishes. An exception partway through therefore logs nothing at all, and a successful
        // run produces exactly one log entry however many objectives there are.
        BRAROZA.Log.Do(BRAROZA.DebugPriority.important, text);
    }
}
