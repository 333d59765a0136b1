/*
 * Sends a form POST as soon as a Post is built, as a coroutine on the CommonMono host, then hands
 * the response text to the success callback or the error text to the failure callback; a null
 * callback is skipped.
 */
using UnityEngine;
using System.Collections;
using System;

public class RestAPI
{
    public class Post
    {
        string url;
        WWWForm form;
        Action<string> successCallback;
        Action<string> failureCallback;

        public Post(string _url, WWWForm _form, Action<string> _successCallback = null, Action<string> _failureCallback = null)
        {
            url = _url;
            form = _form;
            successCallback = _successCallback;
            failureCallback = _failureCallback;

            CommonMono.instance.StartCoroutine(WWW_Text());
        }

        IEnumerator WWW_Text()
        {
            WWW req = new WWW(url, form);
            yield return req;
            if ((successCallback != null) && (string.IsNullOrEmpty(req.error)))
                successCallback(req.text);
            if (failureCallback != null && !string.IsNullOrEmpty(req.error))
                failureCallback(req.error);
        }
    }
}
