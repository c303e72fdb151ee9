/*
 * A camera renders the scene through a replacement shader into its target texture, and a Projector
 * on the same object casts that texture, with its frustum copied from the camera.
 */
using Assets.Script.Utils;
using UnityEngine;

namespace UI.Breed
{
    public class ShadowProjector : MonoBehaviour
    {
        public Shader ShadowReplaceShader;
        Projector _projector;
        Camera _camera;
        void Start()
        {
            _projector = GetComponent<Projector>();
            _camera = GetComponent<Camera>();
            _camera.SetReplacementShader(ShadowReplaceShader, "RenderType");
            _projector.material.mainTexture = _camera.targetTexture;
            SetData();
        }
        private void SetData()
        {
            // A 2×2×2 box centered at the origin, since extents are half sizes.
            Bounds bounds = new Bounds { extents = Vector3.one };
            ShadowUtils.SetLightCamera(bounds, _camera);//把摄像机适配到包围盒大小
            //以下是内容输出到投影所需设置
            _projector.aspectRatio = _camera.aspect;
            _projector.orthographicSize = _camera.orthographicSize;
            _projector.nearClipPlane = _camera.nearClipPlane;
            _projector.farClipPlane = _camera.farClipPlane;
        }
    }
}
