using System;
using System.Collections.Generic;
using System.Drawing;
using BosMon.Exceptions;
using BosMon.Prefs;

/// <summary>
///     Template for telegram window configuration storage.
/// </summary>
internal sealed class DisplaySettings:
    IBosMonConfigurationTemplate
{
    /// <summary>
    ///     Foreground.
    /// </summary>
    private Color mForeground;


    /// <summary>
    ///     Background.
    /// </summary>
    private Color mBackground;


    /// <summary>
    ///     Storage.
    /// </summary>
    private readonly IBosMonConfigurationStorage mStorage;



    /// <summary>
    ///     Construct the object.
    /// </summary>
    /// <param name="storage">
    ///     Underlying storage.
    /// </param>
    /// <exception cref="BosMonArgumentNullException">
    ///     <paramref name="storage"/> was null.
    /// </exception>
    public DisplaySettings( IBosMonConfigurationStorage storage )
    {
        // Storage is validated first, because ApplyTemplate and every read below depend on it.
        if( storage == null )
            throw new BosMonArgumentNullException();

        mStorage = storage;

        // The template is applied before reading so the keys exist with the IntVariables defaults.
        mStorage.ApplyTemplate( this );

        // An invalid stored index, or a failed read, falls back to the default system colour
        // instead of failing construction.
        try
        {
            this.mForeground = Color.FromKnownColor( KnownColorTable.GetKnownColor( mStorage.ReadInteger( TKeys.ForegroundColor ) ) );
        }
        catch ( Exception)
        {
            this.mForeground = Color.FromKnownColor( KnownColor.WindowText );
        }

        try
        {
            this.mBackground = Color.FromKnownColor( KnownColorTable.GetKnownColor( mStorage.ReadInteger( TKeys.BackgroundColor ) ) );
        }
        catch ( Exception)
        {
            this.mBackground = Color.FromKnownColor( KnownColor.Window );
        }
    }



    /// <summary>
    ///     Query foreground color.
    /// </summary>
    /// <returns>
    ///     Foreground color.
    /// </returns>
    public Color GetForegroundColor()
    {
        return this.mForeground;
    }


    /// <summary>
    ///     Set foreground color.
    /// </summary>
    /// <param name="value">
    ///     New color.
    /// </param>
    public void SetForegroundColor( Color value )
    {
        this.mForeground = value;

        // The colour is saved as an index into KnownColorTable, so only known colours survive a
        // reload; ToKnownColor returns 0 for others.
        mStorage.Write( TKeys.ForegroundColor, KnownColorTable.GetColorIndex( mForeground.ToKnownColor() ) );
    }


    /// <summary>
    ///     Query background color.
    /// </summary>
    /// <returns>
    ///     Background color.
    /// </returns>
    public Color GetBackgroundColor()
    {
        return this.mBackground;
    }


    /// <summary>
    ///     Set background color.
    /// </summary>
    /// <param name="value">
    ///     New color.
    /// </param>
    public void SetBackgroundColor( Color value )
    {
        this.mBackground = value;

        mStorage.Write( TKeys.BackgroundColor, KnownColorTable.GetColorIndex( mBackground.ToKnownColor() ) );
    }


    /// <summary>
    ///     List of boolean variables.
    /// </summary>
    public TKeyVal<Boolean>[] BoolVariables
        => null;


    /// <summary>
    ///     List of integer variables.
    /// </summary>
    public TKeyVal<Int32>[] IntVariables
        => new TKeyVal<Int32>[]
        {
            new TKeyVal<Int32>( TKeys.ForegroundColor, KnownColorTable.GetColorIndex( KnownColor.WindowText ) ),
            new TKeyVal<Int32>( TKeys.BackgroundColor, KnownColorTable.GetColorIndex( KnownColor.Window ) ),
        };


    /// <summary>
    ///     List of long variables.
    /// </summary>
    public TKeyVal<Int64>[] LongVariables
        => null;


    /// <summary>
    ///     List of string variables.
    /// </summary>
    public TKeyVal<String>[] StringVariables
        => null;


    /// <summary>
    ///     List of sections.
    /// </summary>
    public TKeyVal<Boolean>[] Sections
        => null;
}
