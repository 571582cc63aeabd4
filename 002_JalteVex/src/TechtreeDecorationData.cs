/*
 * Describes tech tree decoration, a poster and optional stickers with their positions, and a lock
 * that caps how many buildings of a type may be built. For certain listed poster and sticker keys,
 * the constructor appends the image suffix from DictionaryDeserializer.
 */
using UnityEngine;

[System.Serializable]
public class TechtreeDecorationData 
{
    public string posterKey;
    public Vector2 posterposition;
    public float rotation;
    public string[] stickerKeys;
    public Vector2[] stickerpositions;

    public TechtreeDecorationData(string posterKey, Vector2 posterposition, float rotation=0, string[] stickerKeys=null, Vector2[] stickerpositions=null)
    {
        this.posterKey = posterKey;
        

        if (this.posterKey != null)
        {
            // Only these four poster keys get the suffix; a null key is stored unchanged.
            if (this.posterKey.Equals("global_age") || this.posterKey.Equals("jet_age") || this.posterKey.Equals("modern_age") || this.posterKey.Equals("unlock_fokker_VIII"))
            {
                this.posterKey += DictionaryDeserializer.GetImageSuffix();
            }
        }

        this.posterposition = posterposition;
        this.rotation = rotation;
        this.stickerKeys = stickerKeys;
        // Walks the stickers from the end and skips a null array. The suffix is appended inside
        // the array that was passed in, so the caller's array also holds the changed keys.
        for (int i = (this.stickerKeys == null ? 0 : this.stickerKeys.Length); i > 0;)
        {
            i--;

            string key = this.stickerKeys[i];

            if (key.Equals("global_age_sticker") || key.Equals("jet_age_sticker") || key.Equals("mission_completed") || key.Equals("modern_age_sticker") || key.Equals("pioneer_age_sticker") || key.Equals("unlock_city") || key.Equals("unlock_new"))
            {
                this.stickerKeys[i] += DictionaryDeserializer.GetImageSuffix();
            }
        }

        this.stickerpositions = stickerpositions;
    }
}

public class TechtreeLock
{
    public AirportEntityType building;
    public int maxNumber;
    public string airport;
    public int currentNumber;

    /// <summary>
    /// Defaults to no build limit (int.MaxValue) and an empty airport name; the count starts at 0.
    /// </summary>
    public TechtreeLock(AirportEntityType toLockBuildings, int maxNumberToBuild=int.MaxValue, string airportNames="")
    {
        building = toLockBuildings;
        maxNumber = maxNumberToBuild;
        airport = airportNames;
        currentNumber = 0;
    }

}
