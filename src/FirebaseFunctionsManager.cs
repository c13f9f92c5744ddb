/*
 * Calls a named HTTP function by appending the function name and a query string to FunctionUrl.
 * The request is fetched with WWW in a coroutine, and the finished request, failed or not, is
 * handed to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseFunctionsManager : Manager<FirebaseFunctionsManager>
{
    public string FunctionUrl = "https://functions.example/";

    public void ExecuteFunction(string function, string parameter, UnityAction<WWW> onFunctionExecuted)
    {
        StartCoroutine(ExecuteFunctionEnumerator(function, parameter, onFunctionExecuted));
    }

    IEnumerator ExecuteFunctionEnumerator(string function, string parameter, UnityAction<WWW> onFunctionExecuted)
    {
        var url = FunctionUrl + function + "?" + parameter;
        
        UnityEngine.Debug.Log(url);
        
        var www = new WWW(url);

        yield return www;
        
        onFunctionExecuted?.Invoke(www);
    }
}
