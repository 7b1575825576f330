using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace SkyLocatorTool
{
    /// <summary>
    /// Runs the progress bar from its Minimum to its Maximum while a scan's answers come in, then
    /// empties it.
    /// </summary>
    public class Searching
    {
        public Searching(ProgressBar progressBar)
        {
            progressBar.Value = progressBar.Minimum;
            DoubleAnimation animation = new DoubleAnimation(progressBar.Minimum, progressBar.Maximum, TimeSpan.FromSeconds(3));
            animation.FillBehavior = FillBehavior.Stop;
            progressBar.BeginAnimation(RangeBase.ValueProperty, animation);
        }
    }
}
