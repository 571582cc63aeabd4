/// <summary>
/// Names the integer channel indices the audio manager uses. SetGameAudioChannels sets the
/// minigame, world, airport and shared-layer channels to one volume, with fade speed 0.65, and
/// leaves the standard and main menu channels as they are.
/// </summary>
public static class AEAudioChannel
{
    public const int standard = 0;
    public const int mainMenu = 1;
    public const int worldLayer = 2;
    public const int airportLayer = 3;
    public const int sharedLayers = 4;
    public const int miniGame = 5;

    public static void SetGameAudioChannels(float value)
    {
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AEAudioChannel.miniGame, value, 0.65f);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AEAudioChannel.worldLayer, value, 0.65f);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AEAudioChannel.airportLayer, value, 0.65f);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AEAudioChannel.sharedLayers, value, 0.65f);
    }
}
