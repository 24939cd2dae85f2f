/*
 * Makes a tooltip that places itself through a custom placement callback, offering WPF up to four
 * spots around its target, each a small gap away from it. A spot is offered only if it fits inside
 * the target's host window. Spots are added in the order below, above, right, left, and WPF tries
 * them in that order. If none fits, or there is no target or window, or measuring throws, a single
 * spot just under the target's left edge is returned.
 */
using Soap.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public class ExtendedToolTip : ToolTip
    {
        /// <summary>
        /// Gap, in device-independent units, between the target and the popup on whichever side the
        /// callback tests.
        /// </summary>
        private const double SPACING = 3;

        public static readonly DependencyProperty CurrentAppUIThemeProperty =
            DependencyProperty.Register(
                "CurrentAppUITheme",
                typeof(AppUITheme),
                typeof(ExtendedToolTip),
                new FrameworkPropertyMetadata(AppUITheme.Light));

        /// <summary>
        /// Points the default style lookup at this type, so the control is drawn by a style keyed
        /// to ExtendedToolTip rather than by the stock ToolTip style.
        /// </summary>
        static ExtendedToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedToolTip),
                new FrameworkPropertyMetadata(typeof(ExtendedToolTip)));
        }

        public ExtendedToolTip()
        {
            Placement = PlacementMode.Custom;
            CustomPopupPlacementCallback =
                new CustomPopupPlacementCallback(CustomPlacementCallback);

            // This is a local value, and local values take precedence over style setters, so only
            // bindings or direct assignment can change this property afterwards.
            CurrentAppUITheme = AppUITheme.Light;
        }

        public AppUITheme CurrentAppUITheme
        {
            get => (AppUITheme)GetValue(CurrentAppUIThemeProperty);
            set => SetValue(CurrentAppUIThemeProperty, value);
        }

        private CustomPopupPlacement[] CustomPlacementCallback(
            Size popupSize, Size targetSize, Point offset)
        {
            try
            {
                if (PlacementTarget == null)
                    return DefaultPlacement(targetSize, popupSize);

                Window hostWindow = Window.GetWindow(PlacementTarget);

                if (hostWindow == null)
                    return DefaultPlacement(targetSize, popupSize);

                // Maps the target's origin into window coordinates so the fit tests can compare
                // against the window's actual size, while the returned offsets stay relative to
                // the target.
                Point targetTopLeft = PlacementTarget.TransformToAncestor(
                    hostWindow).Transform(new Point(0, 0));

                double windowWidth = hostWindow.ActualWidth;
                double windowHeight = hostWindow.ActualHeight;

                var placements = new List<CustomPopupPlacement>();

                if (targetTopLeft.Y + targetSize.Height + SPACING + popupSize.Height <= windowHeight)
                {
                    // Centres the popup on the target: a 100-wide target with a 160-wide popup
                    // gives x = (100 - 160) / 2 = -30, so the popup overhangs by 30 on each side.
                    var x = (targetSize.Width - popupSize.Width) / 2;
                    placements.Add(new CustomPopupPlacement(
                        new Point(x, targetSize.Height + SPACING),
                        PopupPrimaryAxis.Horizontal));
                }

                if (targetTopLeft.Y - popupSize.Height - SPACING >= 0)
                {
                    var x = (targetSize.Width - popupSize.Width) / 2;
                    placements.Add(new CustomPopupPlacement(
                        new Point(x, -popupSize.Height - SPACING),
                        PopupPrimaryAxis.Horizontal));
                }

                if (targetTopLeft.X + targetSize.Width + popupSize.Width + SPACING <= windowWidth)
                {
                    var y = (targetSize.Height - popupSize.Height) / 2;
                    placements.Add(new CustomPopupPlacement(
                        new Point(targetSize.Width + SPACING, y),
                        PopupPrimaryAxis.Vertical));
                }

                if (targetTopLeft.X - popupSize.Width - SPACING >= 0)
                {
                    var y = (targetSize.Height - popupSize.Height) / 2;
                    placements.Add(new CustomPopupPlacement(
                        new Point(-popupSize.Width - SPACING, y),
                        PopupPrimaryAxis.Vertical));
                }

                // With no spot fitting, the popup still goes below, aligned to the target's left
                // edge instead of centred.
                if (placements.Count == 0)
                {
                    placements.Add(new CustomPopupPlacement(
                        new Point(0, targetSize.Height + SPACING),
                        PopupPrimaryAxis.Horizontal));
                }

                return placements.ToArray();
            }
            catch (Exception)
            {
                // WPF does not call the custom callback when Placement is Left, so later openings
                // use Left placement. This opening still gets the default spot below the target.
                Placement = PlacementMode.Left;
                return DefaultPlacement(targetSize, popupSize);
            }
        }

        /// <summary>
        /// Uses a gap of 5 rather than SPACING and ignores the popup size.
        /// </summary>
        private CustomPopupPlacement[] DefaultPlacement(Size targetSize, Size popupSize)
        {
            return new[]
            {
                new CustomPopupPlacement(
                    new Point(0, targetSize.Height + 5),
                    PopupPrimaryAxis.Horizontal)
            };
        }
    }
}
