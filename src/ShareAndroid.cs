using UnityEngine;


public class ShareAndroid {

    public enum ShareType {
        URL,
        FILE
    }

    //Prepares sharing with Android's share intent for a string or file path
    public ShareAndroid(ShareType type, string content) {

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        string mimeType = "text/plain";

        // The first switch only adjusts the content and MIME type, and the second adds the
        // matching extras; any other enum value throws in both.
        switch (type) {
            case ShareType.URL:
                //Nothing to do, is the default value
                break;
            case ShareType.FILE:

                string preUriAppendage = "";
                if (content[0] != '/') {
                    preUriAppendage = "/";
                }

                mimeType = MimeTypes.GetMimeType(System.IO.Path.GetExtension(content));
                content = "file://" + preUriAppendage + content;

                break;
            default:
                throw new System.NotImplementedException(type.ToString());
        }

        switch (type) {
            case ShareType.URL:
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Check out this VideoHOP collection!");
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), content);
                break;
            case ShareType.FILE:
                AndroidJavaObject fileObject = uriClass.CallStatic<AndroidJavaObject>("parse", content);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), fileObject);
                break;
            default:
                throw new System.NotImplementedException(type.ToString());
        }
        // The type is set after both switches so a file's MIME type replaces text/plain.
        intentObject.Call<AndroidJavaObject>("setType", mimeType);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        //Start intent from current context
        currentActivity.Call("startActivity", intentObject);

    }

}
