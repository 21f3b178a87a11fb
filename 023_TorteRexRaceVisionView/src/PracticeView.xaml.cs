/*
 * Practice page that binds a new view model and runs a scrolling next-race ticker storyboard. The
 * ticker starts in the constructor and restarts whenever the view model raises
 * NextRaceAnimationChange. NavigateTo and NavigateAway attach and detach that handler around the
 * view model's NavigateTo and Unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for PracticeView.xaml
/// </summary>
public partial class PracticeView : Page, IRaceVisionFrameView
{
    private PracticeViewModel _practiceViewModel;

    public PracticeView()
    {
        InitializeComponent();

        _practiceViewModel = new PracticeViewModel();
        this.DataContext = _practiceViewModel;

        _practiceViewModel.NextRaceAnimationChange += _raceViewModel_NextRaceAnimationChange;

        this.RestartNextRaceTicker();
    }

    public void NavigateTo()
    {
        // The constructor has already subscribed, so removing first keeps exactly one handler
        // attached. Without it the first NavigateTo would subscribe twice and restart the ticker
        // twice per change.
        _practiceViewModel.NextRaceAnimationChange -= _raceViewModel_NextRaceAnimationChange;
        _practiceViewModel.NextRaceAnimationChange += _raceViewModel_NextRaceAnimationChange;
        _practiceViewModel.NavigateTo();
    }

    public void NavigateAway()
    {
        _practiceViewModel.Unload();
        _practiceViewModel.NextRaceAnimationChange -= _raceViewModel_NextRaceAnimationChange;
    }

    private void _raceViewModel_NextRaceAnimationChange(object sender, EventArgs e)
    {
        this.RestartNextRaceTicker();
    }

    private void RestartNextRaceTicker()
    {
        // The ticker slides from the window width to the view model's target over the loop time.
        // For example, a width of 1920, a target of -800 and 20 seconds move it from 1920 to -800
        // in 20 seconds, and Begin restarts it from the start.
        NextRaceTickerDoubleAnimation.From = RaceVisionGlobal.WindowWidth;
        NextRaceTickerDoubleAnimation.To = _practiceViewModel.NextRaceTickerScrollTo;
        NextRaceTickerDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(_practiceViewModel.NextRaceTickerLoopSeconds));

        NextRaceTickerStoryboard.Begin();
    }
}
