/*
 * Holds dragon breeding scene settings and turns the serialized list of model placements into a
 * lookup by model name. Initialize must run before the indexer, because only Initialize fills the
 * dictionary that the indexer reads.
 */
using System;
using System.Collections.Generic;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    public class DragonBreedCfg : ScriptCfgBase
    {
        [FieldLabel("背景乐"), FieldAssociate(typeof(AudioClip))]
        public string BackgroundMusic;

        [SerializeField, ListElement("模型位置", "模型:{0}", "Model")]
        private NameToPos[] _nameToPoses;
        private Dictionary<string, NameToPos> _dict;

        [FieldName("可进化等级")]
        public int EvolutionLvlLimit;
        [FieldName("可融合等级")]
        public int FuseLvlLimit;

        [ListElement("装备数量上限", "APP等级{0}")]
        public int[] EquipNumLimit;

        public override void Initialize()
        {
            base.Initialize();
            // With no placements the dictionary stays null, and every indexer call then throws.
            if(_nameToPoses == null)
                return;

            _dict = new Dictionary<string, NameToPos>();
            for (var i = 0; i < _nameToPoses.Length; i++)
            {
                var element = _nameToPoses[i];
                // Assigning through the indexer means a repeated model name keeps its last entry
                // instead of throwing.
                _dict[element.Model] = element;
            }
        }

        public NameToPos this[string model]
        {
            // A model name that is not in the dictionary throws KeyNotFoundException.
            get { return _dict[model]; }
        }
    }

    [Serializable]
    public class NameToPos
    {
        [FieldLabel("模型名"), FieldAssociate(typeof(GameObject))]
        public string Model;
        [FieldLabel("位置")]
        public Vector3 Position;
        [FieldLabel("角度")]
        public Vector3 Rotation;
    }
}
