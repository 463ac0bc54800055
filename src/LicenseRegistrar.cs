/*
 * Registers a license key for this device by posting a form to a remote licensing endpoint and
 * hands the parsed reply to a callback. The class is not a MonoBehaviour, so the constructor
 * creates a temporary GameObject with a DummyBehaviour on it just to run the Register coroutine.
 * That object is destroyed once a response has been handled. A transport error gives the callback
 * null.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class LicenseRegistrar
{
    private GameObject requestObject;

    private const string URL = "https://licensing.example/videohop/api/licensing/api.php";
          
    private const string ApiKey = "YOUR_API_KEY";

    public LicenseRegistrar( string email, string licenseKey, UnityAction<UploadResponse> onResponse )
    {
        if( onResponse == null )
        {
            throw new ArgumentNullException( "onResponse cannot be null!!" );
        }

        // The new GameObject is named after this type and exists only to host the coroutine.
        requestObject = new GameObject( GetType().ToString() );
        requestObject.AddComponent<DummyBehaviour>().StartCoroutine( Register( email, licenseKey, onResponse ) );
    }

    private IEnumerator Register( string email, string licenseKey, UnityAction<UploadResponse> onResponse )
    {
        var form = new WWWForm();
        form.AddField( "key", ApiKey );
        form.AddField( "email", email );
        form.AddField( "action", "register" );
        form.AddField( "licenseKey", licenseKey );
        form.AddField( "deviceId", SystemInfo.deviceUniqueIdentifier );
        using( var request = new WWW( URL, form ) )
        {
            yield return request;

            if( string.IsNullOrEmpty( request.error ) )
            {
                UploadResponse response = null;
                try
                {
                    response = JsonUtility.FromJson<UploadResponse>( request.text );
                }
                catch( Exception exception )
                {
                    Debug.LogError( "response: " + request.text );
                    Debug.LogException( exception );
                    throw;
                }
                // A response that is null or fails IsValid is only logged, and onResponse still
                // receives it, so callers must check it themselves.
                if( ( response == null ) || !response.IsValid() )
                {
                    Debug.LogError( "Bad response!" );
                }
                onResponse( response );
            }
            else
            {
                Debug.LogError( request.error );
                // A failed request gives the callback null rather than a response.
                onResponse( null );
            }
        }
        UnityEngine.Object.Destroy( requestObject );
    }
}
