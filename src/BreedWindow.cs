/*
 * Window that, on refresh, records the dragon to breed and loads the Breed scene.
 */
using Logics.Players;
using UI;
using UI.Widgets;
using UI.Breed;
using UnityEngine;

public class BreedWindow : Window
{
    /// <summary>
    /// 创建BreedWindow对象
    /// </summary>
    /// <returns></returns>
    public static Window Creator()
    {
        GameObject gobj = new GameObject();
        return gobj.AddComponent<BreedWindow>();
    }

    protected override void OnRefresh(App app)
    {
        // The unboxing cast needs Params[0] to hold a boxed uint, otherwise it throws.
        BreedManager.DragonId = (uint)app.Params[0];
        LoadScene.Load(LoadScene.Breed);
    }
}
