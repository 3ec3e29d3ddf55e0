using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Ralleza.Windows.Core;

/// <summary>
/// Логика взаимодействия для Loader.xaml
/// </summary>
namespace Ralleza.Windows
{
    public partial class Loader
    {
        public static readonly DependencyProperty SpinProperty = DependencyProperty.Register("Spin",
    typeof(bool), typeof(Loader), new PropertyMetadata(default(bool)));

        /// <summary>
        /// One storyboard per petal, filled by the constructor; Spin starts or stops all of them
        /// together.
        /// </summary>
        private readonly System.Collections.Generic.List<Storyboard> _storyBoards = new System.Collections.Generic.List<Storyboard>();
        public bool Spin
        {
            // Only assignments through this setter start or stop the storyboards. SetValue,
            // bindings or styles change the value without touching the animation.
            get => (bool)GetValue(SpinProperty);
            set
            {
                // This runs before SetValue, so the storyboards change even when the value is
                // unchanged. Setting true twice restarts the cycle.
                SpinPropertyChanged(value);
                SetValue(SpinProperty, value);
            }
        }
        public Loader()
        {
            InitializeComponent();

            object converted = ColorConverter.ConvertFromString("#FF693D88");
            // If the conversion returns null, the default Color is used.
            var color = converted != null ? (Color)converted : new Color();

            Canvas parent = canvasPetals;
            // Twelve petals, each rotated 30° further, make one full turn (12 × 30 = 360).
            for (var i = 0; i < 12; i++)
            {
                var poly = new Rectangle
                {
                    Width = 6,
                    Height = 12,
                    RadiusX = 9.4,
                    RadiusY = 4.8,
                    Fill = new SolidColorBrush(color),
                };
                var animation = new DoubleAnimationUsingKeyFrames()
                {
                    RepeatBehavior = RepeatBehavior.Forever,
                    Duration = TimeSpan.FromSeconds(2)
                };
                // Thirteen keyframes at 0/12 through 12/12 of the 2 s cycle. Frames 0 and 12 have
                // equal values, so the loop joins without a jump.
                for (var j = 0; j < 13; j++)
                {
                    // Opacity steps down by 1/12 per frame and is offset by the petal index, so
                    // the bright spot walks around the ring. For i = 0: j = 0 gives 12/12 = 1, j =
                    // 1 gives 11/12, j = 12 gives 1 again. For i = 3, j = 0 gives 9/12 = 0.75.
                    var value = 0.08333333333333333 * (12 - ((j + i) % 12));
                    KeyTime time = KeyTime.FromPercent(0.08333333333333333 * j);

                    LinearDoubleKeyFrame key = new LinearDoubleKeyFrame
                    {
                        KeyTime = time,
                        Value = value
                    };

                    animation.KeyFrames.Add(key);
                }

                Storyboard.SetTarget(animation, poly);
                Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
                var sb = new Storyboard();
                sb.Children.Add(animation);

                _storyBoards.Add(sb);

                var g = new Canvas
                {
                    RenderTransform = new RotateTransform
                    {
                        Angle = i * 30,
                        CenterX = 50,
                        CenterY = 50
                    }
                };
                g.Children.Add(poly);
                // A left of 47 centres the 6-wide petal on x = 50 (50 − 6/2). Top 24 places it
                // above the rotation centre at (50, 50).
                Canvas.SetLeft(poly, 47);
                Canvas.SetTop(poly, 24);

                parent.Children.Add(g);
            }
        }

        public void SpinPropertyChanged(bool value)
        {
            foreach (Storyboard sb in this._storyBoards)
            {
                if (value)
                    sb.Begin();
                else
                    sb.Stop();
            }
        }
    }
}
