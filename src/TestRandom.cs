/*
 * Test harness for Utilities.RandomInt: Start logs ten draws from 0 to 14, adding each draw to a
 * local list passed to the next call, and RandomThis shows one draw from From to To with the
 * inspector list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class TestRandom : MonoBehaviour {
    public Text _txt;

    public Button _btnTest;

    public List<int> listExclude = new List<int>();
	// Use this for initialization
	void Start () {
        var listExclude = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            var rand = Utilities.RandomInt(0, 14, listExclude);
            listExclude.Add(rand);
            Utilities.Log("random mini:" + rand);
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void RandomThis()
    {
        _txt.text = Utilities.RandomInt(From, To, listExclude).ToString();
    }

    public int From;
    public int To;
}
