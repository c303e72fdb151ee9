/*
 * Switches scenes by loading each scene from its own asset bundle. Load either shows a progress
 * prefab from the ui bundle on the UI canvas or, when silent, uses a bare GameObject. Both paths
 * end in DoLoad, which releases the previously loaded scene bundle, loads the new one and starts
 * an asynchronous load of its first scene path. The scene bundle is held in a static field, so it
 * stays loaded until the next load.
 */
using System.Collections;
using Auxiliary.Attribute;
using Config.Json;
using Config.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UI
{
    /// <summary>
    /// 场景加载器
    /// </summary>
    public class LoadScene : MonoBehaviour
    {
        /// <summary>
        /// Names passed to Load; each one selects a scene bundle through Helper.GetAssetBundle.
        /// </summary>
        public const string Login = "login";
        public const string MainScene = "mainscene";
        public const string Fight = "fight";
        public const string Breed = "breed";
        public const string CardBattle = "cardbattle";

        [SerializeField,FieldName("进度条")]
        private Image _image;

        private AsyncOperation _async;
        private LazyAssetBundle _asset;
        private static AssetBundle _scene;


        //加载场景
        public static void Load(string sceneName, bool slient = false)
        {
            if (slient)
            {
                SlientLoad(sceneName);
                return;
            }

            NormalLoad(sceneName);
        }

        private static void NormalLoad(string sceneName)
        {
            LazyAssetBundle asset = new LazyAssetBundle("ui", "loadscene");
            GameObject gobj = Instantiate(asset.LoadAsset<GameObject>("LoadScene"), UI.Common.UICanvasHelper.Canvas.transform);
            // The asset is handed over so the component disposes it in OnDestroy, which keeps the
            // prefab's bundle alive while the prefab exists.
            gobj.GetComponent<LoadScene>().DoNormalLoad(sceneName, asset);
        }

        private static void SlientLoad(string sceneName)
        {
            LoadScene loadScene = new GameObject().AddComponent<LoadScene>();
            loadScene.DoLoad(sceneName);
        }



        /// <summary>
        /// 执行加载
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="asset"></param>
        private void DoNormalLoad(string sceneName, LazyAssetBundle asset)
        {
            _asset = asset;
            // StartCoroutine runs UpdateProgress up to its first yield before DoLoad sets _async,
            // so the coroutine waits a frame before reading it.
            StartCoroutine(UpdateProgress());
            DoLoad(sceneName);
        }
        private void DoLoad(string sceneName)
        {
            //释放上次加载
            if (_scene != null)
            {
                // Unload(true) also unloads the objects that were loaded from the old bundle.
                _scene.Unload(true);
            }

            //获取目标场景
            _scene = AssetBundle.LoadFromFile(Helper.GetAssetBundle("scene", sceneName));
            string path = _scene.GetAllScenePaths()[0];

            //加载场景
            _async = SceneManager.LoadSceneAsync(path);
            _async.allowSceneActivation = true;
        }

      
        /// <summary>
        /// 释放资源
        /// </summary>
        void OnDestroy()
        {
            _asset?.Dispose();
            Resources.UnloadUnusedAssets();
        }

        IEnumerator UpdateProgress()
        {
            yield return null;
            if (_async != null)
            {
                _image.fillAmount = _async.progress;
            }
        }
    }
}
