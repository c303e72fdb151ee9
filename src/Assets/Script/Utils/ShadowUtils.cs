/*
 * Fits an orthographic light camera so that its view volume encloses a region: either the view
 * frustum of a main camera or an axis-aligned world box. Both overloads follow one path. They put
 * the light camera at the region's center and express the region's eight corners in the light
 * camera's local space. They then take the largest absolute x and y as half-extents and the z
 * range as depth, and pull the camera back if any corner lies behind it. The light camera's
 * rotation is read but never set, so the caller must aim it before calling. Both overloads share
 * one static scratch list for the corners.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Utils
{
    public static class ShadowUtils
    {
        /// <summary>
        /// Scratch buffer for the eight corners. Each call clears and refills it, so its contents
        /// only mean something during a single call.
        /// </summary>
        private static List<Vector4> _vList = new List<Vector4>();

        /// <summary>
        /// Encloses the whole main-camera frustum, from near to far clip plane, in the light
        /// camera's view. It takes fieldOfView as the vertical angle and aspect as the horizontal
        /// spread.
        /// </summary>
        public static void SetLightCamera(Camera mainCamera, Camera lightCamera)
        {
            // fieldOfView is in degrees but Mathf.Tan needs radians, so 60 degrees becomes about
            // 1.047.
            float fov = mainCamera.fieldOfView / 180f * Mathf.PI;
            // Corners are built in the main camera's local space at depth z, with half-height
            // tan(fov/2)*z and half-width aspect times that. A to D lie on the near plane and E to
            // H on the far plane. w is 1 so that the matrix product below applies the translation.
            Vector4 pointA = new Vector4(-mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.nearClipPlane,
                Mathf.Tan(fov / 2) * mainCamera.nearClipPlane, mainCamera.nearClipPlane, 1);
            Vector4 pointB = new Vector4(mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.nearClipPlane,
                Mathf.Tan(fov / 2) * mainCamera.nearClipPlane, mainCamera.nearClipPlane, 1);
            Vector4 pointC = new Vector4(-mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.nearClipPlane,
                -Mathf.Tan(fov / 2) * mainCamera.nearClipPlane, mainCamera.nearClipPlane, 1);
            Vector4 pointD = new Vector4(mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.nearClipPlane,
                -Mathf.Tan(fov / 2) * mainCamera.nearClipPlane, mainCamera.nearClipPlane, 1);
            Vector4 pointE = new Vector4(-mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.farClipPlane,
                Mathf.Tan(fov / 2) * mainCamera.farClipPlane, mainCamera.farClipPlane, 1);
            Vector4 pointF = new Vector4(mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.farClipPlane,
                Mathf.Tan(fov / 2) * mainCamera.farClipPlane, mainCamera.farClipPlane, 1);
            Vector4 pointG = new Vector4(-mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.farClipPlane,
                -Mathf.Tan(fov / 2) * mainCamera.farClipPlane, mainCamera.farClipPlane, 1);
            Vector4 pointH = new Vector4(mainCamera.aspect * Mathf.Tan(fov / 2) * mainCamera.farClipPlane,
                -Mathf.Tan(fov / 2) * mainCamera.farClipPlane, mainCamera.farClipPlane, 1);
            // localToWorldMatrix maps these local corners to world positions; the w of 1 makes the
            // camera's position count.
            Matrix4x4 trans = mainCamera.transform.localToWorldMatrix;
            Vector4 worldA = trans * pointA;
            Vector4 worldB = trans * pointB;
            Vector4 worldC = trans * pointC;
            Vector4 worldD = trans * pointD;
            Vector4 worldE = trans * pointE;
            Vector4 worldF = trans * pointF;
            Vector4 worldG = trans * pointG;
            Vector4 worldH = trans * pointH;
            // Averaging the four corners of each plane gives that plane's center, and the light
            // camera is placed midway between the two centers.
            Vector4 centerNear = (worldA + worldB + worldC + worldD) / 4;
            Vector4 centerFar = (worldE + worldF + worldG + worldH) / 4;
            // The position must be set before worldToLocalMatrix is read on the next line, or the
            // corners would be measured from the old position.
            lightCamera.transform.position = (centerNear + centerFar) / 2;
            // In light-local space, x and y are offsets across the light's view and z is depth
            // along its forward axis.
            Matrix4x4 trans2 = lightCamera.transform.worldToLocalMatrix;
            Vector4 A = trans2 * worldA;
            Vector4 B = trans2 * worldB;
            Vector4 C = trans2 * worldC;
            Vector4 D = trans2 * worldD;
            Vector4 E = trans2 * worldE;
            Vector4 F = trans2 * worldF;
            Vector4 G = trans2 * worldG;
            Vector4 H = trans2 * worldH;
            _vList.Clear();
            _vList.Add(A);
            _vList.Add(B);
            _vList.Add(C);
            _vList.Add(D);
            _vList.Add(E);
            _vList.Add(F);
            _vList.Add(G);
            _vList.Add(H);
            // Starting at float.MinValue lets the first corner always replace these values. Width
            // and height end as the largest absolute x and y, which are half-extents because the
            // camera sits at the region's center.
            float width = float.MinValue;
            float height = float.MinValue;
            float zMax = float.MinValue;
            float zMin = float.MaxValue;
            for (int i = 0; i < _vList.Count; i++)
            {
                Vector4 v = _vList[i];
                if (Mathf.Abs(v.x) > width)
                {
                    width = Mathf.Abs(v.x);
                }

                if (Mathf.Abs(v.y) > height)
                {
                    height = Mathf.Abs(v.y);
                }

                if (v.z > zMax)
                {
                    zMax = v.z;
                }
                if (v.z < zMin)
                {
                    zMin = v.z;
                }
            }

            // A negative zMin means some corners are behind the light camera. Moving the camera
            // back along its forward axis by |zMin| puts the nearest corner at depth 0, and zMax
            // grows by the same amount. For example, z from -5 to 7 moves the camera back 5 and
            // gives a far plane of 12.
            if (zMin < 0)
            {
                lightCamera.transform.position += (-lightCamera.transform.forward.normalized) * Mathf.Abs(zMin);
                zMax = zMax - zMin;
            }

            lightCamera.orthographic = true;
            // orthographicSize is half the vertical view size, so with size = height and aspect =
            // width/height the half-width equals width. For example, width 8 and height 4 give
            // aspect 2 and size 4.
            lightCamera.aspect = width / height;
            lightCamera.orthographicSize = height;
            // After the shift above, depth 0 is the nearest corner. When zMin was not negative,
            // the camera stays put and the volume starts at the camera itself.
            lightCamera.nearClipPlane = 0;
            lightCamera.farClipPlane = Mathf.Abs(zMax);
        }

        /// <summary>
        /// Applies the same fitting as the frustum overload to the eight corners of an axis-aligned
        /// world box.
        /// </summary>
        public static void SetLightCamera(Bounds b, Camera lightCamera)
        {
            // The position is set first so that worldToLocalMatrix below reflects it.
            lightCamera.transform.position = b.center;
            Matrix4x4 trans2 = lightCamera.transform.worldToLocalMatrix;
            // MultiplyPoint3x4 applies rotation and translation to a Vector3 point, so no w
            // component is needed. The eight calls cover each min/max combination of x, y and z
            // exactly once.
            Vector4 A = trans2.MultiplyPoint3x4(new Vector3(b.max.x, b.max.y, b.max.z));
            Vector4 B = trans2.MultiplyPoint3x4(new Vector3(b.max.x, b.min.y, b.max.z));
            Vector4 C = trans2.MultiplyPoint3x4(new Vector3(b.max.x, b.max.y, b.min.z));
            Vector4 D = trans2.MultiplyPoint3x4(new Vector3(b.min.x, b.max.y, b.max.z));
            Vector4 E = trans2.MultiplyPoint3x4(new Vector3(b.min.x, b.min.y, b.min.z));
            Vector4 F = trans2.MultiplyPoint3x4(new Vector3(b.min.x, b.max.y, b.min.z));
            Vector4 G = trans2.MultiplyPoint3x4(new Vector3(b.min.x, b.min.y, b.max.z));
            Vector4 H = trans2.MultiplyPoint3x4(new Vector3(b.max.x, b.min.y, b.min.z));

            _vList.Clear();
            _vList.Add(A);
            _vList.Add(B);
            _vList.Add(C);
            _vList.Add(D);
            _vList.Add(E);
            _vList.Add(F);
            _vList.Add(G);
            _vList.Add(H);
            float width = float.MinValue;
            float height = float.MinValue;
            float zMax = float.MinValue;
            float zMin = float.MaxValue;
            for (int i = 0; i < _vList.Count; i++)
            {
                Vector4 v = _vList[i];
                if (Mathf.Abs(v.x) > width)
                {
                    width = Mathf.Abs(v.x);
                }

                if (Mathf.Abs(v.y) > height)
                {
                    height = Mathf.Abs(v.y);
                }

                if (v.z > zMax)
                {
                    zMax = v.z;
                }
                if (v.z < zMin)
                {
                    zMin = v.z;
                }
            }

            if (zMin < 0)
            {
                lightCamera.transform.position += (-lightCamera.transform.forward.normalized) * Mathf.Abs(zMin);
                zMax = zMax - zMin;
            }

            lightCamera.orthographic = true;
            lightCamera.aspect = width / height;
            lightCamera.orthographicSize = height;
            lightCamera.nearClipPlane = 0;
            lightCamera.farClipPlane = Mathf.Abs(zMax);
        }
    }
}
