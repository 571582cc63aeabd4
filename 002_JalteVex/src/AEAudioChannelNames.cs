// Other names the game's code uses for the channels of AEAudioChannel (the first argument of
// SimpleAudioManager.Play and SetAudioChannelVolume), and two holders of sample keys (the second
// argument). They are ints and strings, not enums, because the calls pass them uncast.
// Interface and effect sounds go to sharedLayers, like the game's other interface sounds.

public static class ASFAudioSource { public const int UIMenu = AEAudioChannel.sharedLayers; }

public static class AudioCategory { public const int Fx = AEAudioChannel.sharedLayers; }

public static class AudioChannel
{
    public const int amAudioMusicWorld = AEAudioChannel.worldLayer;
    public const int amAudioMusicAirport = AEAudioChannel.airportLayer;
    public const int amAudioSFXAmbience = AEAudioChannel.airportLayer;
    public const int amAudioSFXNotifications = AEAudioChannel.sharedLayers;
}

public static class AudioClipID { public const int SFX = AEAudioChannel.sharedLayers; }

public static class AudioComponentType { public const int SFX = AEAudioChannel.sharedLayers; }

public static class AudioSourceName { public const int FEEDBACK = AEAudioChannel.sharedLayers; }

public static class AudioType { public const int SFX = AEAudioChannel.sharedLayers; }

public static class SimpleAudioCategory { public const int sfx = AEAudioChannel.sharedLayers; }

public static class SoundChannel { public const int UI = AEAudioChannel.sharedLayers; }

public static class SoundEventCategory { public const int Interface = AEAudioChannel.sharedLayers; }

public static class SoundType
{
    public const int UI = AEAudioChannel.sharedLayers;
    public const int EFFECT = AEAudioChannel.sharedLayers;
}

/// <summary>
/// Used by the airport layer (AirportHelper), so it plays on that layer's channel.
/// </summary>
public static class Sounds { public const int ButtonClick = AEAudioChannel.airportLayer; }

public static class LoopableSound { public const int UI = AEAudioChannel.sharedLayers; }

public static class SampleType { public const int UI_Default = AEAudioChannel.sharedLayers; }

/// <summary>
/// Channels of the fly-through-rings minigame (FlyAirplane).
/// </summary>
public static class Layer
{
    public const int GAME = AEAudioChannel.standard;
    public const int MINIGAME = AEAudioChannel.miniGame;
}

/// <summary>
/// Sample keys.
/// </summary>
public static class SimpleAudioEvent { public const string GenericButton = "GenericButton"; }

public static class AudioSetHandle
{
    public const string BuySound = "BuySound";
    public const string FastWhoosh = "FastWhoosh";
    public const string GenericButton = "GenericButton";
}
