/// <summary>
/// Serializable holder of four eight-slot upgrade-level arrays, read from the old binary save file
/// during migration in GameController.
/// </summary>
[System.Serializable]
public class UnlockedUpdateLevels {

    public int[] miniCooper;
    public int[] porshce;
    public int[] mercedes;
    public int[] dodge;

    public UnlockedUpdateLevels() {

        miniCooper                          = new int[8];
        porshce                             = new int[8];
        mercedes                            = new int[8];
        dodge                               = new int[8];

    }

}
