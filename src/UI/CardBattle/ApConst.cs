/*
 * Holds five card-battle enums, each numbered from 0.
 */
namespace UI.CardBattle
{
    /// <summary>
    /// Three row kinds, 0 to 2, then three column kinds, 3 to 5.
    /// </summary>
    public enum AoeType
    {
        RowAll = 0,
        RowSelf = 1,
        RowEnemy = 2,
        AllCol = 3,
        SelfCol = 4,
        EnemyCol = 5,
    }

    public enum ApItemStatus
    {
        Empty = 0,
        Filled = 1,
        Locked = 2,
    }

    /// <summary>
    /// Win is 0, so default(BattleResult) is Win.
    /// </summary>
    public enum BattleResult
    {
        Win = 0,
        Tie = 1,
        Lose = 2,
    }

    public enum FighterType
    {
        Enemy = 0,
        Player = 1,
    }

    public enum SelectedType
    {
        Card = 0,
        Pos = 1,
    }
}
