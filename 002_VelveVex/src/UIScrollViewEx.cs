using UnityEngine;

/// <summary>
/// The game's scroll view on NGUI's UIScrollView. Its lists (CustomGrid) hang their page loading
/// on it through a ScrollViewLimitOverChecker.
/// </summary>
public class UIScrollViewEx : UIScrollView
{
}
