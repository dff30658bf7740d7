// Stand-in for NGUI's UIPopupList: holds the items the scripts fill it with.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
}
