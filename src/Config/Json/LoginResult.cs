/*
 * Login outcomes, with Success as the zero default.
 */
using UnityEngine;

namespace Config.Json
{
    [System.Serializable]
    public enum LoginResult
    {
        Success,
        AccountNotExists,
        PasswordError,
        InvalidTime,
    }
}
