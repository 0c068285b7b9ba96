/*
 * Holds the game's audio sources behind the static S. Head explosions rotate through their sources
 * in order, zombie growls pick a free source at random, and the item-buy sound never restarts
 * while it is playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager S;
	
    public AudioSource[] headExplode;
    [HideInInspector]public int headExplodeIndex = 0;

    public AudioSource[] zombieGrowl;
    int zombieGrowlIndex = 0;

    public AudioSource boyOuch;
    public AudioSource girlOuch;

    public AudioSource popSource;
    public AudioSource itemBuy;

    void Awake()
    {
        // The first instance to wake becomes S. Later instances do not replace it.
        if(!S) S = this;
    }

    public void HeadExplode()
    {
        headExplode[headExplodeIndex].Play();
        // Round-robin: with 3 sources the index goes 0, 1, 2, 0, so a quick second explosion
        // doesn't cut off the first.
        headExplodeIndex = ++headExplodeIndex % headExplode.Length;
    }

    public void ZombieGrowl()
    {
        int l = zombieGrowl.Length;
        zombieGrowlIndex = Random.Range(0, l);
        // If the random source is busy, the scan moves forward with wrap-around. With 4 sources
        // and a start of 2, it checks 3, 0, 1. If all are playing, nothing plays.
        if(zombieGrowl[zombieGrowlIndex].isPlaying){
			int indexCounter = (zombieGrowlIndex+1)%l;
			bool broke = false;
			while(indexCounter != zombieGrowlIndex){
				if(!zombieGrowl[indexCounter].isPlaying){
					zombieGrowlIndex = indexCounter;
					broke = true;
					break;
				}
				indexCounter = (indexCounter+1)%l;
			}
			if(!broke)
				return;
        }
        zombieGrowl[zombieGrowlIndex].Play();
    }

    public void ItemBuy()
    {
        // A buy while the sound is already playing is silent and does not restart it.
        if(!itemBuy.isPlaying){
            itemBuy.Play();   
        }
    }
}
