/*
 * Manages a list of item views cloned from one sample. Generate rebuilds the list at a given count
 * and reuses the sample as item 0. Setup hands each item one parameter object, in order.
 * GenerateAndSetup does both, sizing the list from the parameter count.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiItems : MonoBehaviour {

    public MultiItemsChild sampleItem;
    public List<MultiItemsChild> itemList;

    /// <summary>
    /// Clear actual generated items and generate new from count.
    /// </summary>
    public void GenerateAndSetup(params object[] parametters)
    {
        // Sizing from the parameter count makes Setup's length check pass. For example, three
        // sprites give three items with one sprite each, and zero parameters leave the list empty.
        Generate(parametters.Length);
        Setup(parametters);
    }

    public void Setup(params object[] parametters)
    {
        if(itemList == null && itemList.Count == 0)
        {
            throw new System.Exception("List not correctly initialized.");
        }

        // Each item needs exactly one parameter. A null array or a count mismatch throws.
        if (parametters == null || parametters.Length != itemList.Count)
        {
            throw new System.Exception("Can't setup, no parametters or parametters length != item count.");
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Setup(parametters[i]);
        }
    }

    public void Generate(int count)
    {
        if (sampleItem == null)
        {
            // Throws, while the overload below quietly does nothing on a null sample.
            throw new System.NullReferenceException("Sample is null. Please setup it or use Generate(MultiItemsChild, int).");
        }

        Generate(sampleItem, count);
    }

    /// <summary>
    /// Clear actual generated items and generate new from count.
    /// </summary>
    public void Generate(MultiItemsChild sample, int count)
    {
        if (sample != null)
        {
            if (itemList != null && itemList.Count > 0)
            {
                // The sample at position 0 is kept, and only the clones after it are destroyed.
                itemList.RemoveAt(0);
                for (int i = 0; i < itemList.Count; i++)
                {
                    Destroy(itemList[i].gameObject);
                }
            }
            itemList = new List<MultiItemsChild>();

            // With a count of zero or less, the sample is hidden and the list stays empty. The
            // sample itself is never destroyed.
            if(count <= 0)
            {
                sample.SetActive(false);
            }
            else
            {
                itemList.Add(sample);
                itemList[0].SetIndex(0);
                sample.SetActive(true);

                // Count minus one clones go under the sample's parent with reset local position
                // and scale. Indexes run from 0 to count minus one.
                for (int i = 0; i < count - 1; i++)
                {
                    MultiItemsChild obj = Instantiate(sample);
                    obj.transform.SetParent(sample.transform.parent);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    obj.SetIndex(i + 1);
                    itemList.Add(obj);
                }
            }
        }
    }
}
