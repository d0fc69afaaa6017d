/// <summary>
/// Holds one car's upgrade value tables and upgrade prices, both indexed by upgrade slot.
/// </summary>
public class CarUpdateData {

    public float[][,] updateData;
    public int[][] updatePrices;

}
