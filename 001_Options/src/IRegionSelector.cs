/*
 * Exposes, read-only, an item's position in a list and its associated text.
 */
#pragma warning disable CS8607

using System;

internal interface IRegionSelector
{
    int ListPosition { get; }

    String AssociatedText { get; }
}
