/*
 * Race page that binds a new view model and drives a next-race ticker storyboard. The ticker
 * starts on construction and again whenever the view model raises NextRaceAnimationChange.
 * NavigateTo and NavigateAway wrap the view model's NavigateTo and Unload, attaching and detaching
 * that handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for RaceView.xaml
/// </summary>
public partial class RaceView : Page, IRaceVisionFrameView
{
    private RaceViewModel _raceViewModel;

    public RaceView()
    {
        InitializeComponent();

        _raceViewModel = new RaceViewModel();
        this.DataContext = _raceViewModel;

        _raceViewModel.NextRaceAnimationChange += _raceViewModel_NextRaceAnimationChange;

        this.RestartNextRaceTicker();
    }

    public void NavigateTo()
    {
        // The constructor has already subscribed, so removing before adding keeps a single handler
        // attached across repeated NavigateTo calls.
        _raceViewModel.NextRaceAnimationChange -= _raceViewModel_NextRaceAnimationChange;
        _raceViewModel.NextRaceAnimationChange += _raceViewModel_NextRaceAnimationChange;
        _raceViewModel.NavigateTo();
    }

    public void NavigateAway()
    {
        _raceViewModel.Unload();
        _raceViewModel.NextRaceAnimationChange -= _raceViewModel_NextRaceAnimationChange;
    }

    private void _raceViewModel_NextRaceAnimationChange(object sender, EventArgs e)
    {
        this.RestartNextRaceTicker();
    }

    private void RestartNextRaceTicker()
    {
        // The ticker starts just past the right edge, at the window width, and moves to the view
        // model's scroll target over its loop seconds. Each Begin restarts it from that starting
        // point.
        NextRaceTickerDoubleAnimation.From = RaceVisionGlobal.WindowWidth;
        NextRaceTickerDoubleAnimation.To = _raceViewModel.NextRaceTickerScrollTo;
        NextRaceTickerDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(_raceViewModel.NextRaceTickerLoopSeconds));

        NextRaceTickerStoryboard.Begin();
    }
}
