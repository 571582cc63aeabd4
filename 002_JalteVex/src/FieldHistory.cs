/*
 * Keeps an oldest-first list of integer values, each stamped with a game time, and answers sums,
 * averages and nearest-stamp lookups over it. For saving, PreDataGet trims the list and flattens
 * every stamp into two floats, time then value, in historySaveData. After loading, PostDataSet
 * rebuilds stamps from those pairs, trims again and empties the flat list. AddValue drops the
 * oldest entries beyond MaxCount before appending, and the time-window queries measure against
 * GameTime.GlobalGameTime.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using BRAROZA;
using JalteVex.Garvavik;

[System.Serializable]
public class FieldHistory : IPersistEncodeNotifyable, IPersistDecodeNotifyable {
	/// <summary>
	/// Hard ceiling that both save hooks apply to MaxCount, whatever value was stored.
	/// </summary>
	public const int          AbsoluteHistoryCountCap  = 1500;

	public const int          DefaultMaxHistoryCount   =   25;
	public const float        DefaultOverTimeRange     =  180f;
	public const int          DefaultOverTimeStampsCount 	 =    3;


	/// <summary>
	/// -1 marks an unset limit, which AddValue replaces with DefaultMaxHistoryCount.
	/// </summary>
	[Savable] public int      MaxCount                 =   -1;

	/// <summary>
	/// Not saved directly; historySaveData carries its contents as time/value float pairs.
	/// </summary>
	List<FieldTimeStamp>      historyData              = new List<FieldTimeStamp>();

	[Savable]
	List<float>               historySaveData          = new List<float>();
	/* CONSTRUCTORS */
	public FieldHistory (int MaxCount = -1) {
		this.MaxCount = MaxCount;
	}
	
	public void PostDataSet() {
		historyData = new List<FieldTimeStamp>();

		if ( historySaveData == null || historySaveData.Count == 0 ) return;

		int historyDataCount = historySaveData.Count / 2;
		historyData = new List<FieldTimeStamp>(historyDataCount);
		int idx=0;
		for ( int i=0; i<historyDataCount; ++i ) {
			// The two idx++ reads run left to right, so time comes before value in each pair; with
			// an odd count the trailing float is ignored, e.g. 5 floats give 2 stamps.
			historyData.Add(new FieldTimeStamp( historySaveData[idx++], (int)historySaveData[idx++] ));
		}

		if ( historyData.Count > AbsoluteHistoryCountCap )
			Log.Do(DebugPriority.Critical, "BEFORE: FieldHistory PostDataSet: " + historyData.Count + ", after: " + AbsoluteHistoryCountCap);
		MaxCount=Mathf.Min(MaxCount, AbsoluteHistoryCountCap);

		if ( historyData.Count >= MaxCount ) {
			int removeCount = Mathf.Min(historyData.Count, historyData.Count - MaxCount);
			// Entries are removed from index 0, so the oldest stamps go first.
			historyData.RemoveRange(0, removeCount);
		}

		historySaveData.Clear();
	}

	public void PreDataGet() {
		if ( historyData == null ||  historyData.Count == 0 ) return;

		if ( historyData.Count > AbsoluteHistoryCountCap )
			Log.Do(DebugPriority.Critical, "BEFORE: FieldHistory PreDataGet: " + historyData.Count + ", after: " + AbsoluteHistoryCountCap);
		MaxCount=Mathf.Min(MaxCount, AbsoluteHistoryCountCap);

		int removeCount;
		if ( historyData.Count >= MaxCount ) {
			removeCount = Mathf.Min(historyData.Count, historyData.Count - MaxCount);
			historyData.RemoveRange(0, removeCount);
		}

		// Capacity is two floats per stamp, matching the pairs PostDataSet reads back.
		historySaveData = new List<float>(historyData.Count * 2);
		foreach ( FieldTimeStamp fts in historyData ) {
			historySaveData.Add(fts.gameTime);
			historySaveData.Add((float)fts.value);
		}
	}


	public void PreDataSet() {
	}

	public void PostDataGet() {
	}

	/* PUBLIC INTERFACE */

	public void AddValue ( int value, float customTimeStamp = -1 ) {
		if ( historyData == null )
			historyData = new List<FieldTimeStamp>();

		if ( MaxCount == -1 )
			MaxCount = DefaultMaxHistoryCount;

		// Make sure we dont exceed the count
		if ( historyData.Count >= MaxCount ) {
			int removeCount = Mathf.Min(historyData.Count, historyData.Count - MaxCount);
			historyData.RemoveRange(0, removeCount);
		}

		// -1 is the sentinel for stamping with the current global game time.
		if ( customTimeStamp == -1 )
			customTimeStamp = GameTime.GlobalGameTime;

		historyData.Add(new FieldTimeStamp(customTimeStamp, value));
	}

	public void Clear () {
		historyData.Clear();
	}


	public int Count {
		get { return historyData.Count; }
	}

	public FieldTimeStamp this[int idx] {
		// Out-of-range indices are clamped rather than rejected: -3 reads the first stamp and
		// Count+2 reads the last.
		get { return historyData[Mathf.Clamp(idx, 0, historyData.Count - 1)]; }
	}

	/* QUERIES */

	public int GetTotalValue () {
		int sum = 0;

		int n = historyData.Count;
		while ( --n > -1 )
			sum += historyData[n].value;

		return sum;
	}

	public int GetTotalValue ( float fromTimeStamp ) {
		int sum = 0;

		int n = historyData.Count;
		while ( --n > -1 ) {
			FieldTimeStamp ts = historyData[n];

			// Strictly later only, so a stamp exactly at fromTimeStamp is excluded.
			if ( ts.gameTime > fromTimeStamp )
				sum += ts.value;
		}

		return sum;
	}

	public int GetAboluteValueOverTime ( float timeRange = -1 ) {
		if ( timeRange == -1 ) timeRange = FieldHistory.DefaultOverTimeRange;

		// With global time 500 and the default range of 180, stamps at 320 or later are summed;
		// unlike GetTotalValue, the boundary stamp is included.
		float fromStamp = GameTime.GlobalGameTime - timeRange;

		int sum = 0;

		foreach ( FieldTimeStamp ts in historyData ) {
			if ( ts.gameTime < fromStamp ) continue;
			sum += ts.value;
		}

		return sum;
	}

	public int GetAvarageValueOverTime ( float timeRange = -1 ) {
		if ( timeRange == -1 ) timeRange = FieldHistory.DefaultOverTimeRange;

		float fromStamp = GameTime.GlobalGameTime - timeRange;

		int sum = 0;
		int count = 0;

		foreach ( FieldTimeStamp ts in historyData ) {
			if ( ts.gameTime < fromStamp ) continue;

			sum += ts.value;
			++count;
		}

		// An empty window yields 0 instead of dividing by zero; integer division truncates, so a
		// sum of 7 over 2 stamps gives 3.
		if ( count == 0 ) count = 1;
		return sum / count;
	}

	public int GetAvarageValueOverTime ( int timeStampsCount = -1 ) {
		if ( timeStampsCount == -1 ) 
			timeStampsCount = FieldHistory.DefaultOverTimeStampsCount;

		int n = historyData.Count;
		// Averages the newest stamps; with 2 stamps and a request for 3, fromIndex is 0 and both
		// are used.
		int fromIndex = System.Math.Max(0, n - timeStampsCount);

		// Only an empty history reaches this, returning -1.
		if ( n == fromIndex ) return -1;

		int sum = 0;
		for ( int i=fromIndex; i<n; ++i ) {
			sum += historyData[i].value;
		}

		return sum / (n - fromIndex);
	}

	public FieldTimeStamp GetTimeStamp ( int atIndex ) {
		// Unlike the indexer, out-of-range indices give null here.
		if ( atIndex < 0 || atIndex >= historyData.Count ) return null;

		return historyData[atIndex];
	}
	public FieldTimeStamp GetTimeStamp ( float closestToTime ) {
		// Times before 0 or after the current game time give null; on equal distance the earlier
		// stamp in the list wins because the comparison is strict.
		if ( closestToTime < 0 || closestToTime > GameTime.GlobalGameTime ) return null;

		float closestDiff = float.MaxValue;
		FieldTimeStamp closestStamp = null;

		foreach ( FieldTimeStamp ts in historyData ) {
			float diff = Mathf.Abs(ts.gameTime - closestToTime);

			if ( diff < closestDiff ) {
				closestDiff = diff;
				closestStamp = ts;
			}
		}

		return closestStamp;
	}

	public FieldTimeStamp[] GetTimeStamps ( float fromTimeStamp ) {
		// Uses the same bounds as the closest-time lookup and returns the matching stamps in list
		// order.
		if ( fromTimeStamp < 0 || fromTimeStamp > GameTime.GlobalGameTime ) return null;

		return (
			from item in historyData
			where item.gameTime > fromTimeStamp
			   select item
			).ToArray();
	}

	/// <summary>
	/// Disposes every stamp and nulls both lists; AddValue recreates historyData if it is called
	/// afterwards.
	/// </summary>
	public void Dispose () {
		// Remove history timestamp containers
		if ( historyData != null ) {
			foreach ( FieldTimeStamp ts in historyData ) {
				ts.Dispose();
			}
			historyData.Clear();
			historyData = null;
		}

		if ( historySaveData != null ) {
			historySaveData.Clear();
			historySaveData = null;
		}
	}
}
