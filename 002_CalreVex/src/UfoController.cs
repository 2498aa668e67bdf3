using System.Collections;
using System.Collections.Generic;
using CalreVex;

/// <summary>
/// The level's UFOs: counts down their stuns each turn and, after a turn's matches, lets every UFO
/// put into attack state by a combine fly to a random chip and strike around it.
/// </summary>
public class UfoController
{
    private readonly GameController levelController;
    private readonly List<Ufo> ufos = new List<Ufo>(4);

    public UfoController(GameController levelController)
    {
        this.levelController = levelController;
    }

    public void AddUfo(Ufo ufo)
    {
        if (!ufos.Contains(ufo))
            ufos.Add(ufo);
    }

    public void UpdatePerTurn()
    {
        for (int i = 0; i < ufos.Count; i++)
            ufos[i].UpdatePerTurn();
    }

    public IEnumerator CheckUfoAttack()
    {
        for (int i = 0; i < ufos.Count; i++)
        {
            if (ufos[i].State != EnemyState.Attack)
                continue;
            Chip chip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
            if (chip == null || chip.Slot == null || chip.Slot == ufos[i].Slot)
                continue;
            yield return ufos[i].CoAttack(chip.Slot);
        }
    }
}
