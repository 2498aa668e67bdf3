using UnityEngine;

/// <summary>
/// Counts what the player achieves within one turn; the first count to reach its Match3Config
/// threshold shows a congratulation sentence where it happened, at most once per turn.
/// </summary>
public class CongratulationController
{
    private readonly GameController levelController;
    private int simpleChipBreak, specialChipBreak, specialChipMade, toppingCollected, smallTreasure, bigTreasure;
    private bool isShown;

    public CongratulationController(GameController levelController)
    {
        this.levelController = levelController;
    }

    public void ResetCongratCount()
    {
        simpleChipBreak = specialChipBreak = specialChipMade = toppingCollected = smallTreasure = bigTreasure = 0;
        isShown = false;
    }

    public void AddSimpleChipBreak(Vector3 position, int count = 1) =>
        Add(ref simpleChipBreak, count, levelController.Match3Config.SimpleChipBreakCongrat, position);

    public void AddSpeicalChipBreak(Vector3 position, int count = 1) =>
        Add(ref specialChipBreak, count, levelController.Match3Config.SpecialChipBreakCongrat, position);

    public void AddSpecialChipMade(Vector3 position, int count = 1) =>
        Add(ref specialChipMade, count, levelController.Match3Config.SpecialChipMadeCongrat, position);

    public void AddToppingCollected(Vector3 position, int count = 1) =>
        Add(ref toppingCollected, count, levelController.Match3Config.ToppingCollectedCongrat, position);

    public void AddSmallTreasureCollected(Vector3 position, int count = 1) =>
        Add(ref smallTreasure, count, levelController.Match3Config.SmallTreasureCollectedCongrat, position);

    public void AddBigTreasureCollected(Vector3 position, int count = 1) =>
        Add(ref bigTreasure, count, levelController.Match3Config.BigTreasureCollectedCongrat, position);

    /// <summary>
    /// A threshold of zero or less turns that kind of congratulation off.
    /// </summary>
    private void Add(ref int counter, int count, int threshold, Vector3 position)
    {
        counter += count;
        if (isShown || threshold <= 0 || counter < threshold)
            return;
        isShown = true;
        levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.CongratSentence, position);
    }
}
