/*
 * Opens the "LoadingBar" panel and keeps its slider and labels in static fields so progress can be
 * set from anywhere.
 */
using UnityEngine;

public static class StaticLoadingBar_Mgr
{
    static UISlider sliderProgress;
    static UILabel labelProgress;
    static UILabel labelTitle;
    static UIPanel mainPanel = null;

    public static void Initialize_loadingBar( string _strTitle )
    {
        mainPanel = UITool.OpenPanel( "LoadingBar" );
        sliderProgress = UITool.GetControl<UISlider>( mainPanel, "LoadingBarUISlider" );
        labelProgress = UITool.GetControl<UILabel>( mainPanel, "LoadingBar_PercentText" );
        labelTitle = UITool.GetControl<UILabel>( mainPanel, "LoadingBar_Text" );

        if( null != labelTitle )
            labelTitle.text = _strTitle;
    }

    public static void SetLoadingBar_Value( float _values )
    {
        // Controls that were not found, or not yet looked up by Initialize_loadingBar, are
        // skipped. The label rounds to a whole percent: 0.456 shows "46%".
        if( null != sliderProgress )
            sliderProgress.value = _values;

        if( null != labelProgress )
            labelProgress.text = string.Format( "{0:###,0}%", _values * 100 );
    }
}
