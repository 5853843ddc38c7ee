/*
 * Builds a leaderboard panel of at most twenty rows that mixes generated rival scores with the
 * player's best endless score. Start runs Init, SetRank and AddItems in that order, because
 * SetRank needs the tables that Init loads and AddItems needs the Rank dictionary that SetRank
 * fills. Rival scores are generated once per dayCount and saved as a string, and later openings on
 * the same day rebuild them from that string. Rows are then added one per frame, and the player's
 * own position is shown when they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRank : MonoBehaviour {
	/// <summary>
	/// Row number for the next label, starting at 1 and incremented once per row by SetRankId.
	/// </summary>
	int RankId = 1;
	/// <summary>
	/// Stays -1 unless the player's name appears in the displayed rows.
	/// </summary>
	int MyRankId = -1;
	/// <summary>
	/// Each row must have "name", "minPoint" and "maxPoint" values, which SetRank parses as
	/// integers.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> RankTable;
	/// <summary>
	/// Keyed by the day number as a string, and each row has a "modify" multiplier.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> RankDayTable;
	public Dictionary<string, int> Rank;
	Transform Grid;
	int Day;

	void Start() {
		print ("最高得分: " + CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore);
		Init ();
		SetRank ();
		AddItems ();
	}

	void Init() {
		Day = CInstance<DataManager>.GetInstance().playerData.dayCount;
		RankTable = LocalData.GetTable ("rank");
		RankDayTable = LocalData.GetTable ("rankDay");
		Grid = transform.FindChild ("Rank_Other/Rank_Grid");
		GameObject CloseButton = transform.FindChild ("Btn_Close").gameObject;
		UIEventListener.Get (CloseButton).onClick = ClickClose;
	}

	void SetRank() {
		print (CInstance<DataManager>.GetInstance().playerData.RankCacheDay);
		print (CInstance<DataManager>.GetInstance().playerData.dayCount);
		print (CInstance<DataManager>.GetInstance().playerData.dayOfMonth);
		print (System.DateTime.Now.Day);
		// The cached rival list is reused only while the saved day equals dayCount; otherwise new
		// scores are generated and saved along with the new day.
		if (CInstance<DataManager>.GetInstance().playerData.RankCacheDay == CInstance<DataManager>.GetInstance().playerData.dayCount) {
			SetRankByString();
		}
		else {
			CInstance<DataManager>.GetInstance().playerData.RankCacheDay = CInstance<DataManager>.GetInstance().playerData.dayCount;
			CInstance<DataManager>.GetInstance().SaveUser("RankCacheDay", CInstance<DataManager>.GetInstance().playerData.RankCacheDay);
			Rank = new Dictionary<string, int> ();
			foreach (var item in RankTable) {
				string name = item.Value["name"];
				int min = int.Parse (item.Value ["minPoint"]);
				int max = int.Parse (item.Value ["maxPoint"]);
				Rank.Add (name, GetScore (Day, min, max));
			}
			// The string is saved before the player is added, so it holds only the generated
			// rivals.
			CInstance<DataManager>.GetInstance().playerData.RankData = ChangeRankToString();
			CInstance<DataManager>.GetInstance().SaveUser("RankData", CInstance<DataManager>.GetInstance().playerData.RankData);
		}
		Rank.Add (CInstance<DataManager>.GetInstance().playerData.Name, CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore);
		// Sorting also trims Rank to twenty entries, which can remove the player.
		Sort (Rank);
	}

	/// <summary>
	/// Builds the text "nameA;10:nameB;20" by appending a trailing colon after each pair and then
	/// cutting off the last one.
	/// </summary>
	string ChangeRankToString() {
		string str = string.Empty;
		foreach (var item in Rank) {
			str += item.Key;
			str += ";";
			str += item.Value;
			str += ":";
		}
		return str.Substring (0, str.Length - 1);
	}

	/// <summary>
	/// Parses the text produced by ChangeRankToString, splitting pairs on ':' and each name from
	/// its score on ';'.
	/// </summary>
	void SetRankByString() {
		Rank = new Dictionary<string, int> ();
		string str = CInstance<DataManager>.GetInstance().playerData.RankData;
		string[] arStr = str.Split (':');
		foreach (var item in arStr) {
			string[] s_name = item.Split (';');
			Rank.Add(s_name[0], int.Parse(s_name[1]));
		}
	}

    void Sort(Dictionary<string,int> dic)
    {
        if (dic.Count > 0)
        {
            // Rows are numbered in enumeration order, so dic is refilled in descending sorted order
            // and cut to the top twenty.
            List<KeyValuePair<string,int>> sorted = new List<KeyValuePair<string,int>>(dic);
            sorted.Sort((s1, s2) => { return s2.Value.CompareTo(s1.Value); });
            dic.Clear();
            int i = -1;
            foreach (var item in sorted)
            {
                i++;
                if (i == 20)
                    break;
                else
                    dic.Add(item.Key, item.Value);
            }
        }
    }

	/// <summary>
	/// Days past the last row of RankDayTable reuse that last row's multiplier.
	/// </summary>
	int GetScore(int day, int min, int max) {
		if(day > RankDayTable.Count)
			day = RankDayTable.Count;
		int baseScore = GetRandom (min, max);
		float modify = float.Parse (RankDayTable [day.ToString ()] ["modify"], System.Globalization.CultureInfo.InvariantCulture);
		print ("修改系数： " + modify);
		// Example: min 100 and max 200 give a base of 100 to 199, since Unity's integer
		// Random.Range excludes max; with a modify of 1.5 the result is 150 to 298, truncated by
		// the int cast.
		return (int)(modify * baseScore);
	}

	int GetRandom(int min, int max) {
		return Random.Range (min, max);
	}

	void AddItems() {
		StartCoroutine (AddItemsIE());
	}

	IEnumerator AddItemsIE() {
		UIGrid grid = Grid.GetComponent<UIGrid> ();
		// The grid's first child is used as the template, and the first entry fills it directly
		// instead of cloning it.
		GameObject prefab = Grid.GetChild (0).gameObject;
		bool isFirst = true;
		int i = 0;
		foreach (var entry in Rank) {
			i++;
			Transform item;
			if (isFirst) {
				isFirst = false;
				item = prefab.transform;
			} else {
				item = AddChild (prefab, Grid);
			}
			if(entry.Key == CInstance<DataManager>.GetInstance().playerData.Name) {
				// This is the 1-based position, the same number SetRankId writes.
				MyRankId = i;
			}
			SetRankId(item);
			SetName (item, entry.Key);
			SetScore (item, entry.Value);
			grid.Reposition ();
			// Yielding adds one row per frame.
			yield return null;
		}
		// Runs only after every row exists, because MyRankId is set inside the loop.
		SetOwnRank ();
	}

	void SetOwnRank() {
		UILabel rank = transform.FindChild ("Down/lab_num").GetComponent<UILabel> ();
		if( Rank.ContainsKey(CInstance<DataManager>.GetInstance().playerData.Name)) {
			rank.text = MyRankId.ToString();
		}
		else {
			rank.text = "未上榜";
		}
		print (CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore);
	}

	Transform AddChild(GameObject child, Transform father) {
		GameObject go = Instantiate (child);
		// Setting parent keeps the world scale, so the local scale is reset to one.
		go.transform.parent = father.transform;
		go.transform.localScale = Vector3.one;
		return go.transform;
	}

	void SetRankId(Transform item) {
		UILabel lab = item.FindChild ("lab_rank").GetComponent<UILabel> ();
		lab.text = (RankId++).ToString ();
	}

	void SetName(Transform item, string name) {
		UILabel lab = item.FindChild ("lab_name").GetComponent<UILabel> ();
		lab.text = name;
	}

	void SetScore(Transform item, int score) {
		UILabel lab = item.FindChild ("lab_num").GetComponent<UILabel> ();
		lab.text = score + "";
	}

	void ClickClose(GameObject button) {
		// Only hides the panel; Start does not run again if it is re-enabled, so the list is not
		// rebuilt.
		gameObject.SetActive (false);
	}
}
