/*
 * Loads named weighted tables from JSON text resources and picks items at random in proportion to
 * their weights. When the picked name is itself a table, the roll continues in that table, so
 * tables can nest. A table has to be loaded before it is rolled, because an unknown name fails at
 * the dictionary indexer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomTableManager : MonoBehaviour {

    private Dictionary<string, RandomTable> _RandomTables = new Dictionary<string, RandomTable>();

    public string RollForTable(string tableName)
    {
        var randomTable = _RandomTables[tableName];

        if(randomTable._Items.Count <= 0)
        {
            throw new IndexOutOfRangeException(string.Format("Random table {0} has no entries", tableName));
        }

        // The upper bound of the int version of Range is exclusive, so the roll runs from 1 to
        // WeightTotal. With weights 3 and 1, rolls 1 to 3 pick the first item and 4 picks the
        // second.
        var randomNumber = Random.Range(1, randomTable.WeightTotal + 1);
        // This is the result used if subtracting weights never brings the roll to zero or below.
        var result = randomTable._Items[randomTable._Items.Count - 1]._ItemName;
        foreach (var item in randomTable._Items)
        {
            randomNumber -= item._Weight;
            if (randomNumber <= 0)
            {
                result = item._ItemName;
                break;
            }
        }

        // Recursion goes on until the chosen name is not a table name.
        if (_RandomTables.ContainsKey(result))
        {
            return RollForTable(result);
        }
        else
        {
            return result;
        }
    }

    public void LoadTableFile(string fileName)
    {
        var file = (Resources.Load(fileName) as TextAsset);
        var randomTables = JsonConvert.DeserializeObject<Dictionary<string, RandomTable>>(file.text);
        
        foreach(var randomTable in randomTables)
        {
            if (_RandomTables.ContainsKey(randomTable.Key))
            {
                Debug.LogError(string.Format("Multiple random tables with the same name [{0}] found, only one will be available.", randomTable.Key));
            }
            // A table with a repeated name from a later load replaces the earlier one.
            _RandomTables[randomTable.Key] = randomTable.Value;
            // The total is recomputed here, so any value read from JSON is discarded.
            randomTable.Value.WeightTotal = 0;
            foreach (var item in randomTable.Value._Items)
            {
                randomTable.Value.WeightTotal += item._Weight;
            }
        }
    }

    [Serializable]
    public class RandomTable
    {
        /// <summary>
        /// Lookups use the dictionary key from the JSON, not this field.
        /// </summary>
        public string _TableName;
        public List<RandomItem> _Items;

        // runtime fields
        public int WeightTotal { get; set; }

        [Serializable]
        public class RandomItem
        {
            public string _ItemName;
            public int _Weight;
        }
    }
}
