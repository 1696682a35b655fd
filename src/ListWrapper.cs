/*
 * Serializable holder of one material list, storable by Unity's serializer.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ListWrapper
{
    public List<Material> myList;
}
