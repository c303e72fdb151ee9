/*
 * Account registration outcomes, with CreateSuccess as the zero default.
 */
using UnityEngine;

namespace Config.Json
{
    [System.Serializable]
    public enum RegisterResult
    {
        CreateSuccess,
        AccountAlreadExists,
        AccountLenInvalid,
        PasswordLenInvalid,
    }
}
