/*
 * Declares the food collection, an id-keyed set of FoodConfig entries with no members of its own.
 */
using Auxiliary.Attribute;
using Config.Untils;
using NetMsg;
using UnityEngine;

namespace Config.Script
{
    [ConfigLabel("食物")]
    [ListElement("食物", "{0}-{1}", "Id, Name")]
    public class FoodCfgs : ScriptIdCfg<FoodConfig>
    {

    }
}
