using UnityEngine;
using System.Collections.Generic;

public class PrizesManager : MonoBehaviour {
    public PrizeSectionManager[]	prizeSectionManagers;

    /// <summary>
    /// Split of up to 3 characters (no more than are still locked), 1 skull and no spin, with coins
    /// filling the rest. Six sections give at least 2 coin slots. Fewer than 4 sections would index
    /// past the array.
    /// </summary>
    public void Setup() {
        int numCharacters = Mathf.Min(3, PlayerInfoController.Controller.GetLockedCharacters().Count);
        int numSkull = 1;
        int numSpin = 0;
        int numCoins = prizeSectionManagers.Length - numCharacters - numSkull - numSpin;

        FillPrizes(numCharacters, numSkull, numSpin, numCoins);
    }
    /// <summary>
    /// Shuffles a copy of the references, so the serialized array keeps its order while random
    /// slots receive each prize type.
    /// </summary>
    PrizeSectionManager[] ShufflePrizes(PrizeSectionManager[] prizeSectionManagers) {
        PrizeSectionManager[] managers = new PrizeSectionManager[prizeSectionManagers.Length];
        prizeSectionManagers.CopyTo(managers, 0);
        for (int t = 0; t < managers.Length; t++) {
            PrizeSectionManager tmp = managers[t];
            // The integer Random.Range excludes its max, so r lies in [t, Length-1]. Letting a
            // slot swap with itself keeps every order equally likely.
            int r = Random.Range(t, managers.Length);
            managers[t] = managers[r];
            managers[r] = tmp;
        }
        return managers;
    }
    void FillPrizes(int numCharacters, int numSkull, int numSpin, int numCoins) {
        int index = 0;
        PrizeSectionManager[] shuffledManagers = ShufflePrizes(prizeSectionManagers);
        List<int> charactersLockedIndex = PlayerInfoController.Controller.GetLockedCharacters();
        List<int> alreadyRandom = new List<int>();
        for (int i = 0; i < numCharacters; i++) {
            int randomIndex = -1;
            // Redraws until the index is new, and -1 forces at least one draw. Setup asks for no
            // more characters than are locked, so the loop ends.
            while (alreadyRandom.IndexOf(randomIndex) != -1 || randomIndex == -1) {
                randomIndex = charactersLockedIndex[Random.Range(0, charactersLockedIndex.Count)];
            }
            shuffledManagers[i].Setup(PrizeType.Character, randomIndex);
            alreadyRandom.Add(randomIndex);
        }
        index = numCharacters;

        if (numSkull > 0) {
            shuffledManagers[index].Setup(PrizeType.Skull, 0);
        }
        index = numCharacters + numSkull;
        if (numSpin > 0) {
            shuffledManagers[index].Setup(PrizeType.Spin, 0);
        }
        index = numCharacters + numSkull + numSpin;

        if (numCoins > 0) {
            for (int i = index; i < numCoins+index; i++) {
                // The integer max is exclusive, so each coin prize is 50 to 99.
                int value = Random.Range(50, 100);
                shuffledManagers[i].Setup(PrizeType.Coins, value);
            }
        }
    }

    /// <summary>
    /// Keeps the prize layer at the same angle as the wheel.
    /// </summary>
    public void ManageRotation(float value) {
        transform.eulerAngles = new Vector3(0, 0, value);
    }
}
