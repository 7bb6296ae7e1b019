using UnityEngine;
// Library that provides BaseListBank
using AirFishLab.ScrollingList;

// A example of implementing a BaseListBank
public class PrefabListBank : BaseListBank
{

    // Just an int array for the data stored in RAM
    private int[] contents;

    // Configure and assign the data
    public void Configure(int count)
    {
        // Each entry holds its own index, so item i displays as the string of i.
        contents = new int[count];
        for (int i = 0; i < contents.Length; i++)
        {
            contents[i] = i;
        }
    }


    // Return the data of a given index
    public override object GetListContent(int index)
    {
        // index must be within 0..count-1, and Configure must run before the list reads any
        // content.
        return contents[index].ToString();
    }

    // Return the count of the data
    public override int GetListLength()
    {
        return contents.Length;
    }
}
