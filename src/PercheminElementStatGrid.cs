/*
 * Turns a game score and an element level into a generated bonus stat through lookup tables.
 * InitStatGrid either copies another grid or fills in defaults. GetGeneratedStat then picks a
 * score bucket, rolls against that bucket's steps, picks a level bucket and sums two bonus entries
 * at the rolled step.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PercheminElementStatGrid : BaseC
{
    public PercheminSkin.Part part;
    public int effectsNumber;
    public List<float> successCategories;
    public IntDoubleArray castModifierCategories;
    public List<float> levelCategories;
    public IntDoubleArray bonusModifierCategories;
    public StatModifier.ModifierType bonusStatType;

    public void InitStatGrid( PercheminElementStatGrid other )
    {
        // The copy takes the next id, and the Lists are assigned by reference, so both grids share
        // them.
        id = other.id + 1;
        Name = other.Name;

        this.part = other.part;
        this.effectsNumber = other.effectsNumber;

        this.successCategories = other.successCategories;
        this.castModifierCategories = other.castModifierCategories;

        this.levelCategories = other.levelCategories;
        this.bonusModifierCategories = other.bonusModifierCategories;

        this.bonusStatType = other.bonusStatType;
    }

    public void InitStatGrid()
    {
        this.part = PercheminSkin.Part.PercheminSheet;
        this.effectsNumber = 5;

        // La liste commence par le plus petit score de points
        this.successCategories = new List<float>();
        this.successCategories.Add( 25.0f );
        this.successCategories.Add( 50.0f );
        this.successCategories.Add( 75.0f );
        this.successCategories.Add( 100.0f );

        this.castModifierCategories = new IntDoubleArray( -1 );
        // Score de points
        for (int i = 0; i < this.successCategories.Count; ++i)
        {
            List<int> castModifierCategories = new List<int>();
            // Niveaux de bonus du parchemin
            for (int k = 0; k < this.effectsNumber; ++k)
            {
                // Every row is the same: with five effects, 100 / 5 * (k + 1) rounds to 20, 40,
                // 60, 80, 100.
                castModifierCategories.Add( Mathf.RoundToInt( 100.0f / this.effectsNumber * (k + 1) ) );
            }

            this.castModifierCategories.AddRange( castModifierCategories.ToArray() );
        }

        this.levelCategories = new List<float>();
        this.levelCategories.Add( 10.0f );
        this.levelCategories.Add( 20.0f );
        this.levelCategories.Add( 30.0f );
        this.levelCategories.Add( 40.0f );
        this.levelCategories.Add( 50.0f );

        this.bonusModifierCategories = new IntDoubleArray( -1 );
        // Niveaux du parchemin
        for (int i = 0; i <= this.levelCategories.Count; ++i)
        {
            List<int> modifierList = new List<int>();
            // Niveaux de bonus du parchemin
            for (int k = 0; k < this.effectsNumber; ++k)
            {
                // The outer loop runs levelCategories.Count + 1 times, giving six lists; list i
                // holds i + 1 to i + 5, so list 2 holds 3 to 7.
                modifierList.Add( k + 1 + i );
            }
            this.bonusModifierCategories.AddRange( modifierList.ToArray() );
        }

        this.bonusStatType = StatModifier.ModifierType.Attack;
    }

    public int GetGeneratedStat( float gameScore, int elementLevel, bool skipped )
    {
        // Finds the first threshold not below the score: 60 gives index 2, the 75 bucket, and a
        // score above 100 gives -1.
        int findSuccessListIndex = this.successCategories.FindIndex( delegate ( float s ) { return gameScore <= s; } );

        // Both bounds are ints, so Unity's Range returns 0 to 98; flipped, rnd spans 1 to 99, and
        // a skipped game always takes 99.
        float rnd = UnityEngine.Random.Range( 0, 99 );
        if ( skipped == true )
        {
            rnd = 99.0f;
        }
        else
        {
            rnd = 99.0f - rnd;
        }
        // With the default steps, a roll of 99 stops at 100, index 4, and a roll of 35 stops at
        // 40, index 1.
        int findCastModifierIndex = this.castModifierCategories.FindIndexAt( findSuccessListIndex, delegate ( int c ) { return rnd < c; } );

        // A level of 25 gives index 2; a level of 50 or more gives -1, which the + 1 in the sum
        // turns into 0.
        int findLevelListIndex = this.levelCategories.FindIndex( delegate ( float l ) { return elementLevel < l; } );

        // Returning the generated stat
        return this.bonusModifierCategories.GetValueAt( 0, findCastModifierIndex ) + this.bonusModifierCategories.GetValueAt( findLevelListIndex + 1, findCastModifierIndex );
    }

}
