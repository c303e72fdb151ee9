/*
 * Shows one line of server text in the Text on this object, and can remove this object's first
 * child on request.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class ChatTalverexServerText : MonoBehaviour
    {
        private Text _infoText;
        private GameObject _lineGo;
        void Start ()
        {
            _infoText = transform.GetComponent<Text>();
            _lineGo = transform.GetChild(0).gameObject;
        }

        public void Init(string str)
        {
            // Init can run before Start has cached the Text, so the component is fetched here if
            // it is still missing.
            if (_infoText == null)
                _infoText = transform.GetComponent<Text>();
            _infoText.text = str;
        }

        public void DestroyLine()
        {
            Destroy(_lineGo);
        }
        
    }
}
