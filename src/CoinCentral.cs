/*
 * A pool of coins that grows on demand and is shared through the static C. Awake fills it with
 * defaultSize prefab instances. Allocate hands out the coin at the nextCoin cursor, or the first
 * free one if that coin is in use. When every coin is in use, Expand adds expandBy fresh coins.
 */
using UnityEngine;

public class CoinCentral : MonoBehaviour {

	public static CoinCentral C;

	public Transform coinPrefab;
	private CoinBehaviour[] cache;
	public int defaultSize;
	[HideInInspector]
	public int nextCoin;
	public int expandBy = 1;

	public void Initialize()
	{
		cache = new CoinBehaviour[defaultSize];
		for(int c = 0; c < defaultSize; c++)
		{
			cache[c] = ((Transform)Instantiate(coinPrefab)).GetComponent<CoinBehaviour>();
			cache[c].Initialize();
		}
	}


	public void Expand()
	{
		nextCoin = cache.Length;
		CoinBehaviour[] newArray = new CoinBehaviour[cache.Length + expandBy];
		for(int i = 0; i < cache.Length; i++)
		{
			newArray[i] = cache[i];
		}
		for(int c = cache.Length; c < newArray.Length; c++)
		{
			newArray[c] = ((Transform)Instantiate(coinPrefab)).GetComponent<CoinBehaviour>();
			newArray[c].Initialize();
		}
		cache = newArray;
	}

	public CoinBehaviour SearchFree()
	{
		for(int c = 0; c < cache.Length; c++)
		{
			if(!cache[c].isUsed)
			{
				nextCoin = c;
				return cache[c];
			}
		}

		Expand();

		return  cache[nextCoin];

	}

	void Awake()
	{
		if(!C)
			C = this;
		Initialize();
	}

	public CoinBehaviour Make(Vector2 pos, float scale)
	{
		CoinBehaviour coin = Allocate();
		coin.Make(pos, scale);

		return coin;
	}

	/// <summary>
	/// Example with 4 coins all in use: SearchFree finds none, Expand grows the pool to 5 and
	/// points nextCoin at index 4, and that coin is returned. The cursor then wraps to 5 % 5 = 0.
	/// </summary>
	public CoinBehaviour Allocate()
	{
		CoinBehaviour coin = cache[nextCoin];
		if(coin.isUsed)
			coin = SearchFree();
		nextCoin = (nextCoin + 1) % cache.Length;
		return coin;
	}

}
