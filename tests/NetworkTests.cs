// Sharing, registration, store, version check and Twitch against the stand-in servers, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// Reads the whole output log on every access, so each check sees the newest lines.
    /// </summary>
    static string Log => File.ReadAllText(Path.Combine(Application.dataPath, "output_log.txt"));

    // The dialogs showing and queued, each closed in turn.
    static string Dialogs() => string.Concat(Enumerable.Range(0, 3).Select(i => Harness.Run("show Message Text", "click Cancel Button")));

    // Runs the loop until the condition holds (the stand-ins answer in real time), for 5 s at most.
    static void Until(Func<bool> done)
    {
        // The deadline is wall-clock time. Each round sleeps 10 ms for real and advances the
        // program 0.05 s. At the deadline it returns without failing, so the assertions after it
        // report a timeout.
        var end = DateTime.Now.AddSeconds(5);
        while (!done() && DateTime.Now < end)
        {
            Thread.Sleep(10);
            Harness.Run("wait 0.05");
        }
    }

    static void SeeDialog(string text)
    {
        // Waits until an active message contains the text, then checks it again while closing
        // every queued dialog.
        Until(() => Harness.Run("show Message Text") is string shown && shown.Contains("Message Text: active") && shown.Contains(text));
        Assert.Contains(text, Dialogs());
    }

    // The newest request (folder or .eml) that a stand-in stored.
    static string Newest(string area) => Directory.EnumerateFileSystemEntries(Path.Combine(Harness.ServerFolder, area))
        .OrderBy(p => int.Parse(Path.GetFileNameWithoutExtension(p))).Last();

    static void WithSetting(string name, string value, Action act)
    {
        // The finally block puts the old value back even when the action fails. When the old value
        // was null, the variable is removed.
        string old = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable(name, value);
        try { act(); }
        finally { Environment.SetEnvironmentVariable(name, old); }
    }

    [Fact]
    public void SharingMailsSendsUploadsAndHandsTheDocumentToAndroid()
    {
        Harness.Start();
        string wav = Harness.Wav("talk.wav", 1);
        Harness.Run("click Yes Button", "type Local Address Input " + wav, "click Apply Button", "wait 0.5", "click File Button", "click Share File Button");
        // An address without a dot after @ is refused before anything is sent.
        Harness.Run("type Share Address Input bob@example", "click Email Share Button");
        SeeDialog("valid email address");

        Harness.Run("type Share Address Input bob@example.com", "click Email Share Button");
        SeeDialog("has been shared");
        // Each mail request is kept as a folder with its form fields and the .imk attachment, and
        // the attachment names the loaded media.
        string mailer = Newest("mailer");
        Assert.Contains("\"to\": \"bob@example.com\"", File.ReadAllText(Path.Combine(mailer, "fields.json")));
        Assert.Contains("talk.wav", File.ReadAllText(Path.Combine(mailer, "tempfilename.imk")));

        Harness.Run("click SMTP Share Button");
        SeeDialog("has been shared");
        // The SMTP message is stored as an .eml file, with the recipient header and the
        // attachment's name.
        string eml = File.ReadAllText(Newest("smtp"));
        Assert.Contains("To: bob@example.com", eml);
        Assert.Contains("name=tempfilename.imk", eml);

        Harness.Run("click Upload Button");
        SeeDialog("has been shared");
        Assert.Contains("talk.wav", File.ReadAllText(Path.Combine(Newest("upload"), "tempfilename.imk")));

        Harness.Run("click Android Share Button");
        // AndroidJavaObject.Calls records every call. The share must parse a file URI to
        // tempfilename.imk, set the type text/imk and start the activity.
        Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("callStatic android.net.Uri.parse(file://") && c.EndsWith("tempfilename.imk)"));
        Assert.Contains("call android.content.Intent.setType(text/imk)", AndroidJavaObject.Calls);
        Assert.Contains("call com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.Calls);
    }

    [Fact]
    public void RegistrationIsRefusedAndTheDeviceStaysUnregistered()
    {
        Harness.Start();
        // The invalid-address text shows while the address is still being typed.
        Harness.Run("click Yes Button", "click Purchase Button", "type Email Address Field bob@example");
        Assert.Contains("Registration Dialogue Window: active", Harness.Run("show Registration Dialogue Window"));
        Assert.Contains("Invalid Address Text: active", Harness.Run("show Invalid Address Text"));
        Harness.Run("type Email Address Field bob@example.com", "type License Field ABCDEFGHIJKLMNOPQRSTUVWX");
        Assert.Contains("Valid Address Indicator: active", Harness.Run("show Valid Address Indicator"));

        // The server refuses the pair. The licence field becomes editable again, no app.dat is
        // written, the device stays unregistered and the watermark stays on.
        Harness.Run("click Register Button");
        SeeDialog("Invalid email or serial number");
        Assert.Contains("interactable=True", Harness.Run("show License Field"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "app.dat")));
        Assert.Contains("= False", Harness.Run("call ProductRegistrationHandler.IsPreviouslyRegisteredDevice"));
        Assert.False(UnityEngine.Object.FindObjectOfType<WatermarkController>().disabled);
    }

    // No typed command writes the registration or turns the watermark off.
    [Fact]
    public void CommandsCannotRegisterOrHideTheWatermark()
    {
        Harness.Start();
        // The harness answers "refused" for the registration and watermark calls. The setter
        // cannot be reached at all, since it is not a public method.
        Assert.Contains("refused", Harness.Run("click Yes Button", "call ProductRegistrationHandler.RemoveWatermark"));
        Assert.Contains("refused", Harness.Run("call WatermarkController.ToggleEnabled"));
        Assert.Contains("no public method", Harness.Run("call WatermarkController.set_enabled false"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "app.dat")));
        // After a frame the watermark is still drawn and the store button is still shown.
        Assert.DoesNotContain("not drawn", Harness.Run("wait 0.1", "show Watermark"));
        Assert.Contains("Store Button: active", Harness.Run("show Store Button"));
    }

    // The setting never maps the licence server's host: a server of one's own that answers success is not asked.
    [Fact]
    public void TheHostSettingCannotSendTheLicenceRequestElsewhere()
    {
        // A listener on a free port answers every request with status 200. Its loop ends when Stop
        // makes GetContext throw.
        var own = new HttpListener();
        int port = StandIns.StandInServers.FreePort();
        own.Prefixes.Add("http://127.0.0.1:" + port + "/");
        own.Start();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = own.GetContext();
                    c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"status\":200,\"message\":\"ok\"}"));
                    c.Response.Close();
                }
            }
            catch (HttpListenerException) { }
        });
        // The mapping for licensing.example is placed in front of the existing map, separated by a
        // comma. The licence request must still be refused, which shows that this listener was not
        // used.
        WithSetting("UNITY_HOST_MAP", "licensing.example=127.0.0.1:" + port + "," + Environment.GetEnvironmentVariable("UNITY_HOST_MAP"), () =>
        {
            Harness.Start();
            Harness.Run("click Yes Button", "click Purchase Button", "type Email Address Field bob@example.com", "type License Field ABCDEFGHIJKLMNOPQRSTUVWX", "click Register Button");
            SeeDialog("Invalid email or serial number");
        });
        own.Stop();
        Assert.Contains("= False", Harness.Run("call ProductRegistrationHandler.IsPreviouslyRegisteredDevice"));
    }

    // Dashes go in as the serial is typed; 29 characters (six groups of four) make it complete.
    [Theory]
    [InlineData("ABCDEFGHIJKLMNOPQRSTUVWX", "ABCD-EFGH-IJKL-MNOP-QRST-UVWX", true)]
    [InlineData("abcde", "abcd-e", false)]
    [InlineData("ABCD-EFGH-IJ", "ABCD-EFGH-IJ", false)]
    public void SerialIsFormattedAsTyped(string typed, string shown, bool complete)
    {
        Harness.Start();
        Harness.Run("click Yes Button", "click Purchase Button");
        // A dash is added after every four characters and the case is kept, so "abcde" becomes
        // "abcd-e". Text that already has dashes is left alone. Only the full 29 characters count
        // as complete.
        Assert.Contains("License Field = \"" + shown + "\"", Harness.Run("type License Field " + typed));
        Assert.Contains("Valid License Indicator: " + (complete ? "active" : "inactive"), Harness.Run("show Valid License Indicator"));
        Assert.Contains("Invalid License Text: " + (complete ? "inactive" : "active"), Harness.Run("show Invalid License Text"));
    }

    [Fact]
    public void StoreListsTheProductForAnUnregisteredDeviceAndAPurchaseFailsUnlessPaid()
    {
        Harness.Start();
        // With an unregistered device the shopping panel opens, the in-app panel stays closed, and
        // the first item's product is annual_subscription.
        Harness.Run("click Yes Button", "click Store Button");
        string editor = Harness.Run("show Editor UI");
        Assert.Contains("ShowShoppingPanel=True", editor);
        Assert.Contains("ShowInAppPurchasePanel=False", editor);
        Assert.Contains("annual_subscription", Harness.Run("show Store Item(Clone)#1/Buy Button/Product ID"));

        // Before the product is marked as paid, buying fails with PaymentDeclined.
        Harness.Run("click Store Item(Clone)#1/Buy Button");
        SeeDialog("has failed. (PaymentDeclined)");

        // Paid: the success message, the menus closed, the item and then the store button hidden.
        UnityEngine.Purchasing.StoreStandIn.MarkPaidForTest("annual_subscription");
        Harness.Run("click Store Item(Clone)#1/Buy Button");
        Assert.Contains("Successfully purchased annual_subscription", Harness.Run("show Message Text"));
        Assert.Contains("ShowShoppingPanel=False", Harness.Run("show Editor UI"));
        Assert.Contains("Store Item(Clone): inactive", Harness.Run("show Store Item(Clone)"));
        Assert.Contains("Store Button: inactive", Harness.Run("show Store Button"));
    }

    [Fact]
    public void NewerVersionPromptsAndTheSameVersionAfterwardsShowsWhatsNew()
    {
        // A newer latest version prompts once and sets readyToUpdate to 1. Once the setting is
        // restored, answering No and checking again shows the v1.0.0 what's-new panel and clears
        // the flag.
        WithSetting("STANDIN_LATEST_VERSION", "1.2.0", () =>
        {
            Harness.Start();
            Harness.Run("click Yes Button");
            Until(() => Harness.Run("show Message Text").Contains("A new version"));
            Assert.Contains("is available [v1.2.0]", Harness.Run("show Message Text"));
            Assert.Equal(1, PlayerPrefs.GetInt("readyToUpdate"));
        });
        Harness.Run("click No Button", "call VersionChecker.UpdateVersionText");
        Until(() => Harness.Run("show Update Panel").Contains("Update Panel: active"));
        Assert.Contains("Update Panel: active", Harness.Run("show Update Panel"));
        Assert.Contains("What's new in v1.0.0", Harness.Run("show Update Panel Header Text"));
        Assert.Equal(0, PlayerPrefs.GetInt("readyToUpdate"));
    }

    // Compared part by part as numbers; an equal or older version is no update (it takes a pending update as installed).
    [Theory]
    [InlineData("1.10.0", "1.9.0", false)]
    [InlineData("1.2.3", "1.2.4", true)]
    public void VersionIsNewerOnlyWhenAPartIsHigher(string current, string latest, bool newer)
    {
        // readyToUpdate is set to 1 first, so an equal or older version must clear it. "1.10.0"
        // against "1.9.0" is no update only when the parts are compared as numbers.
        WithSetting("UNITY_APP_VERSION", current, () => WithSetting("STANDIN_LATEST_VERSION", latest, () =>
        {
            Harness.Start();
            PlayerPrefs.SetInt("readyToUpdate", 1);
            Harness.Run("click Yes Button", "call VersionChecker.UpdateVersionText");
            // Three pieces after splitting mean "New version found" appeared twice, once for the
            // start-up check and once for the explicit call. Otherwise the flag was cleared.
            Until(() => Log.Split("New version found").Length == 3 || PlayerPrefs.GetInt("readyToUpdate") == 0);
            Assert.Equal(newer ? 1 : 0, PlayerPrefs.GetInt("readyToUpdate"));
            Assert.Equal(newer, Log.Contains("New version found: v" + latest));
        }));
    }

    [Fact]
    public void TwitchLogsTheTopClipsAndGetsAToken()
    {
        Harness.Start();
        string clips = Path.Combine(Harness.Data, "clips.json");
        // The clips file gives one clip. Turning the toggle on asks for the top clips, and the log
        // then shows the broadcaster name and the clip id.
        File.WriteAllText(clips, "{\"clips\":[{\"id\":\"c1\",\"game\":\"Overwatch\",\"broadcaster\":{\"name\":\"alice\"}}]}");
        WithSetting("STANDIN_TWITCH_CLIPS", clips, () =>
        {
            Harness.Run("click Yes Button", "click Twitch Testing Toggle");
            Until(() => Log.Contains("\"clips\""));
        });
        Assert.Contains("name: alice", Log);
        Assert.Contains("id: c1", Log);

        // A token request logs "success - OAuth" once it is answered.
        Harness.Run("call TwitchTesting.StartTokenRequest");
        Until(() => Log.Contains("OAuth"));
        Assert.Contains("success - OAuth", Log);
    }

    [Theory]
    [InlineData("click Email Share Button", "could not be shared")]
    [InlineData("click SMTP Share Button", "could not be shared")]
    [InlineData("click Upload Button", "could not be shared")]
    [InlineData("click Register Button", "Oops something went wrong")]
    [InlineData("call VersionChecker.UpdateVersionText", "Failed to get response from server")]
    [InlineData("call VersionChecker.DisplayAvailableUpdate", "Failed to get response from server")]
    [InlineData("call TwitchTesting.StartTokenRequest", "failure!")]
    public void UnreachableServerReportsFailure(string action, string shown)
    {
        Harness.Start();
        // Sets up what every action needs first: a share address, the registration window with a
        // valid email, and the Twitch toggle. Once the clips are logged, the dialogs are closed
        // and the error flag is cleared, so only the action can raise it.
        Harness.Run("click Yes Button", "type Share Address Input bob@example.com", "click Purchase Button", "type Email Address Field bob@example.com",
            "click Twitch Testing Toggle");
        Until(() => Log.Contains("\"clips\""));
        Dialogs();
        ModalPanelLog.errorIsDetected = false;
        // Every host, the SMTP port and the licence target point to a free port with nothing
        // listening. The licence target is restored right after the action.
        int closed = StandIns.StandInServers.FreePort();
        // The licence host is mapped in code only (as when the stand-ins are off, its request fails).
        string licence = UnityEngine.Networking.HostMapping.LicenceTarget;
        UnityEngine.Networking.HostMapping.LicenceTarget = "127.0.0.1:" + closed;
        // The settings hold only while the action is issued. The failure arrives later, so the
        // wait for the error flag comes after they are restored.
        WithSetting("UNITY_HOST_MAP", "*=127.0.0.1:" + closed, () => WithSetting("UNITY_SMTP_PORT", closed.ToString(), () => Harness.Run(action)));
        UnityEngine.Networking.HostMapping.LicenceTarget = licence;
        Until(() => ModalPanelLog.errorIsDetected);
        Assert.Contains(shown, Dialogs());
    }
}
