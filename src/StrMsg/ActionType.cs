namespace StrMsg
{
    /// <summary>
    /// Ids of the map plugin's actions; each equals the id of the message that carries it.
    /// </summary>
    public enum ActionType
    {
        Search = SearchP.Sid,
        Roam2Target = RoamToTargetP.Sid,
        CancelRoamToTarget = CancelRoamP.Sid,
        Fly2Target = FlyToTargetP.Sid,
        FightWithTarget = FightWithTargetP.Sid,
        SetFightDragon = SelectFighterP.Sid,
        SetGps = UpdateLocationP.Sid,
        BackToMainScene = NoticeBackQ.Sid,
    }
}
