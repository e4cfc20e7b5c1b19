/*
 * Lists what each chest kind yields as MaterialNeed entries. Each entry means: run the drop tree
 * duplicateTimes times, asking for quan units of type each time. The trailing comments give that
 * product.
 */
using System.Collections.Generic;

public class DropMaterialChestData
{
    public List<MaterialNeed> ReciveChest3 = new List<MaterialNeed>()
    {
        new MaterialNeed(MaterialType.B,1,10),//10 B
        new MaterialNeed(MaterialType.B,3,5),//15 B
        new MaterialNeed(MaterialType.B,15,1),//15 B
        new MaterialNeed(MaterialType.A,1,10),//10 A
        new MaterialNeed(MaterialType.A,1,5),//5 A
        new MaterialNeed(MaterialType.A,15,1),//15 A
        new MaterialNeed(MaterialType.S,5,1),//5 S
    };
    /// <summary>
    /// The S entry asks for 20, but the fourth-chest S path ignores quan and makes 15 + 5
    /// single-unit draws, which also totals 20.
    /// </summary>
    public List<MaterialNeed> ReciveChest4 = new List<MaterialNeed>()
    {
        new MaterialNeed(MaterialType.B,3,15),//45 B
        new MaterialNeed(MaterialType.B,3,5),//15 B
        new MaterialNeed(MaterialType.B,20,1),//20 B
        new MaterialNeed(MaterialType.A,2,15),//30 A
        new MaterialNeed(MaterialType.A,1,10),//10 A
        new MaterialNeed(MaterialType.A,1,5),//5 A
        new MaterialNeed(MaterialType.A,15,1),//15 A
        new MaterialNeed(MaterialType.S,1,20),//20 S
    };

    public struct MaterialNeed
    {
        public MaterialType type;
        public int quan;
        public int duplicateTimes;
        /// <summary>
        /// Argument order is type, duplicateTimes, quan, unlike the field order, so (B,3,5) means
        /// three draws of 5 B each.
        /// </summary>
        public MaterialNeed(MaterialType type, int duplicateTimes, int quan)
        {
            this.type = type;
            this.quan = quan;
            this.duplicateTimes = duplicateTimes;
        }
    }
}
