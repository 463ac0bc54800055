/// <summary>
/// Holds the audio output device names of two headsets as string constants.
/// </summary>
public static class AudioDeviceNames
{
    public const string HtcViveAudioDevice = "HTC VIVE USB Audio";
    public const string RiftAudioDevice = "Headphones (Rift Audio)";
}
