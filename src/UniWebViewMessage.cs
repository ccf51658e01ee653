using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Model for a received UniWebView message.
/// </summary>
public struct UniWebViewMessage
{
    /// <summary>
    /// The raw message without any parsing.
    /// </summary>
    public string rawMessage { get; private set; }
    /// <summary>
    /// The scheme of the message. This scheme value is the value defined by UNIWEBVIEW_SCHEME in UniWebViewTransition.h and UniWebVIewTransition.cs.
    /// </summary>
    public string scheme { get; private set; }
    /// <summary>
    /// The path after the scheme. 
    /// </summary>
    public string path { get; private set; }
    /// <summary>
    /// Parsed arguments(only) of the message as a dictionary.
    /// </summary>
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// Create an instance by a raw message received from iOS plugin.
    /// Note that we only valid for those messages with scheme "uniwebview://" as the prefix.
    /// </summary>
    /// <param name="rawMessage">The raw message received.</param>
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        string[] r = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);
        // Without "://" only rawMessage is set; scheme, path and args stay null.
        if (r.Length >= 2)
        {
            scheme = r[0];
            string raw = string.Empty;
            for (int i = 1; i < r.Length; i++)
            {
                raw += r[i];
            }

            // Only the text between the first and second '?' is parsed: "p?a=1?b=2" gives path "p"
            // and only the argument a.
            string[] finalPaths = raw.Split('?');

            path = finalPaths[0];

            args = new Dictionary<string, string>();

            if (finalPaths.Length > 1)
            {
                foreach (string arg in finalPaths[1].Split('&'))
                {
                    // Pairs without '=' are skipped, and text after a second '=' is dropped
                    // ("k=a=b" gives "a"). A repeated key keeps its last value, and only the value
                    // is unescaped.
                    string[] splittedArg = arg.Split('=');

                    if (splittedArg.Length > 1)
                    {
                        args[splittedArg[0]] = WWW.UnEscapeURL(splittedArg[1]);
                    }
                }
            }

        }
        else
        {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
