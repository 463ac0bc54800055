using Newtonsoft.Json;

/// <summary>
/// json parse for the twitch kraken api
/// </summary>
public class ClipsResponse
{
    // list of the clips returned
    [JsonProperty("clips")]
    public Clip[] Clips;
}

/// <summary>
/// json parse for the twitch kraken api
/// </summary>
public class Clip
{
    // streamer information
    [JsonProperty("broadcaster")]
    public ChannelInfo Broadcaster;
    /// <summary>
    /// Kept as the raw string from the response and not parsed into a date.
    /// </summary>
    [JsonProperty("created_at")]
    public string CreatedAt;

    public override string ToString()
    {
        // Null fields print as empty text. Broadcaster is formatted by ChannelInfo.ToString.
        return string.Format("broadcaster: \r\n\t{0}\r\ncreated_at: {1}\r\nduration: {2}\r\nembed_url: {3}\r\ngame: {4}\r\nid: {5}\r\nurl: {6}",
            Broadcaster, 
            CreatedAt, 
            Duration, 
            EmbedUrl, 
            Game, Id, 
            Url);
    }
    /// <summary>
    /// A JSON number here is read into a float.
    /// </summary>
    [JsonProperty("duration")]
    public float Duration;
    // link to twitch to be embedded
    [JsonProperty("embed_url")]
    public string EmbedUrl;
    // name of the game played
    [JsonProperty("game")]
    public string Game;
    /// <summary>
    /// Ids are kept as strings, so they are compared as text and not as numbers.
    /// </summary>
    [JsonProperty("id")]
    public string Id;
    // direct link to the twitch clip
    [JsonProperty("url")]
    public string Url;
}

/// <summary>
/// json parse for the twitch kraken api
/// </summary>
public class ChannelInfo
{
    // page to broadcaster
    [JsonProperty("channel_url")]
    public string ChannelUrl;
    // name of the broadcaster
    [JsonProperty("display_name")]
    public string DisplayName;
    /// <summary>
    /// String id, separate from the clip's own Id field.
    /// </summary>
    [JsonProperty("id")]
    public string Id;
    // picture of broadcaster
    [JsonProperty("logo")]
    public string Logo;
    [JsonProperty("name")]
    public string Name;

    public override string ToString()
    {
        return string.Format("channel_url: {0}\r\ndisplay_name: {1}\r\nid: {2}\r\nlogo: {3}\r\nname: {4}",
            ChannelUrl,
            DisplayName,
            Id,
            Logo,
            Name);
    }
}
