/*
 * Window that, before it shows, waits for the player's map and then the centre fighter's dragon
 * data to sync, and on refresh loads the Fight scene.
 */
using System.Threading.Tasks;
using UI;
using Logics.Players;
using UI.Widgets;
using UnityEngine;

public class MapWindow : Window
{
    /// <summary>
    /// 创建MapWindow对象
    /// </summary>
    /// <returns></returns>
    public static Window Creator()
    {
        GameObject gobj = new GameObject();
        MapWindow mapWindow = gobj.AddComponent<MapWindow>();
        return mapWindow;
    }

    protected override async Task CheckSynchronized(App app)
    {
        Player player = Player.Instance;
        await player.Map.CheckSynchronized();
        // Runs after the map await because the fighter list comes from the synced map info.
        await player.Dragons.CheckDragonSynchronized(player.Map.Info.Fighters[(int) NetMsg.FighterPos.Centre]);
    }

    protected override void OnRefresh(App app)
    {
        base.OnRefresh(app);
        LoadScene.Load(LoadScene.Fight);

    }
}
