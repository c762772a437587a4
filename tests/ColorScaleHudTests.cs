/*
 * Tests a colour scale HUD shown alone on the recording canvas. Each test refreshes the canvas,
 * reads what the HUD drew from the recorded calls and drives it with presses, moves and releases.
 * Positions come from the drawing itself: the first recorded quad is taken as the background, and
 * the 7.5 pixel quads are the min and max markers, in that order. A test must therefore refresh
 * before it touches a marker. Range changes are checked both on the HUD's properties and on the
 * ScaleChanged events collected in _changes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.HUDs;
using OpenGLCanvasBase;
using Xunit;
using static OpenGLCanvas3DProps.Tests.Recorded;

namespace OpenGLCanvas3DProps.Tests
{
    public class ColorScaleHudTests
    {
        private readonly StubCanvas _canvas = new StubCanvas();
        private readonly ColorScaleHud _hud;
        private readonly List<ScaleChangedEventArgs> _changes = new List<ScaleChangedEventArgs>();

        public ColorScaleHudTests()
        {
            // The shown range and the global range are both 0..10 while the local range is 2..8,
            // so a switch to Local shows up in both the values and the events.
            _hud = new ColorScaleHud(_canvas, true)
            {
                Title = "Stress",
                MinValue = 0f,
                MaxValue = 10f,
                GlobalMin = 0f,
                GlobalMax = 10f,
                LocalMin = 2f,
                LocalMax = 8f,
                ColorScaleTexture = Texture(258)
            };
            _hud.ScaleChanged += (sender, e) => _changes.Add(e);
            _canvas.Overlays.Add(_hud);
        }

        private RectangleF Background()
        {
            object[] args = Calls(_canvas, "RenderZAlignedOrthoQuad")[0].Args;
            PointF3D location = (PointF3D)args[0];
            return new RectangleF(location.X, location.Y, (float)args[1], (float)args[2]);
        }

        private List<string> Texts()
        {
            return Calls(_canvas, "RenderText").Select(call => (string)call.Args[3]).ToList();
        }

        private int ValueLabelCount()
        {
            // Value labels are the texts that parse as invariant-culture numbers, which leaves out
            // the title and the marker captions.
            return Texts().Count(text => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
        }

        private List<RenderCall> Markers()
        {
            // Markers are told apart from the background by a width of exactly 7.5; the float
            // comparison is exact.
            return Calls(_canvas, "RenderZAlignedOrthoQuad").Where(call => (float)call.Args[1] == 7.5f).ToList();
        }

        private Point MarkerCentre(int index)
        {
            PointF3D corner = (PointF3D)Markers()[index].Args[0];
            // Same centre rule as the example: corner plus 3.75 on each axis, rounded for the
            // integer mouse events.
            return Point.Round(new PointF(corner.X + 3.75f, corner.Y + 3.75f));
        }

        private void Click(Point point)
        {
            _canvas.Press(point);
            // The press and release come at one point with no move between them; the stub canvas
            // then raises MouseClick before MouseUp.
            _canvas.Release(point);
        }

        private void Drag(Point from, Point to)
        {
            _canvas.Press(from);
            _canvas.Move(to);
            // A single move. Because Release raises MouseClick before MouseUp, every drag also
            // ends in a click at the release point.
            _canvas.Release(to);
        }

        [Fact]
        public void ShowsTheColorScale()
        {
            _canvas.RefreshWindow();

            RectangleF background = Background();
            // The HUD is expected centred on the default 800 by 600 canvas, with its bottom 10
            // pixels above the canvas edge.
            Assert.Equal(400f, background.X + background.Width / 2, 2);
            Assert.Equal(590f, background.Bottom, 2);
            object[] minMax = Calls(_canvas, "SetColorScaleMinMax").Single().Args;
            // The shown range 0..10 is expected to be widened by 0.0001 on each side.
            Assert.Equal(-0.0001f, (float)minMax[0], 5);
            Assert.Equal(10.0001f, (float)minMax[1], 5);
            // Args[3] is the renderer's ortho parameter, which is expected to be true for the
            // HUD's colour strip.
            Assert.Equal(true, Calls(_canvas, "RenderValuedTriangles").Single().Args[3]);
            List<string> texts = Texts();
            Assert.Equal("0.000", texts.First());
            Assert.Contains("10.000", texts);
            Assert.Equal("Stress", texts.Last());
            int wideLabels = ValueLabelCount();

            // At 300 pixels fewer value labels must fit, and the background must keep a 10 pixel
            // margin on each side (width + 20 <= 300).
            _canvas.CanvasSize = new Size(300, 600);
            _canvas.RefreshWindow();
            Assert.True(ValueLabelCount() < wideLabels);
            Assert.True(Background().Width + 20 <= 300);
            _canvas.CanvasSize = new Size(550, 600);
            _canvas.RefreshWindow();
            // At 550 pixels the last value label shown must still be the maximum.
            Assert.Equal("10.000", Texts()[ValueLabelCount() - 1]);

            // With autoRefresh on, dropping the texture is expected to leave the record empty: a
            // redraw in which the HUD draws nothing.
            _hud.ColorScaleTexture = null;
            Assert.Empty(_canvas.RenderService.Calls);
        }

        [Theory]
        [InlineData(ScaleRangeType.Local, 2f, 8f, "local", "LimeGreen")]
        [InlineData(ScaleRangeType.Global, 0f, 10f, "global", "Red")]
        public void ControlsFollowTheRangeType(ScaleRangeType rangeType, float min, float max, string label, string markerColor)
        {
            // The markers and their captions are drawn only while ControlEnabled is on.
            _hud.ControlEnabled = true;
            _hud.RangeType = rangeType;

            _canvas.RefreshWindow();

            // Local expects LocalMin/LocalMax (2, 8) and Global expects GlobalMin/GlobalMax (0,
            // 10). The last two texts are the marker captions.
            Assert.Equal(new[] { min, max }, new[] { _hud.MinValue, _hud.MaxValue });
            Assert.Equal(new[] { markerColor, markerColor }, Markers().Select(call => ((Color)call.Args[3]).Name));
            Assert.Equal(new[] { label + " min", label + " max" }, Texts().Skip(Texts().Count - 2));
        }

        [Fact]
        public void MovesWithTheMouse()
        {
            _canvas.RefreshWindow();
            PointF start = _hud.Position;
            Point grab = Point.Round(start);
            // A quarter of the free width is (780 - background width) / 4. With a 380 pixel
            // background the left edge moves from 210 to 110. That stays clear of the 10 pixel
            // margin, so the HUD must not dock and Anchor stays None.
            int left = (int)(800 - 20 - Background().Width) / 4;

            _canvas.Press(grab);
            _canvas.Move(new Point(grab.X - left, grab.Y - 50));
            Assert.Same(Cursors.Hand, _canvas.Cursor);
            _canvas.Release(new Point(grab.X - left, grab.Y - 50));

            Assert.Equal(start.X - left, _hud.Position.X, 2);
            Assert.Equal(start.Y - 50, _hud.Position.Y, 2);
            Assert.Equal(AnchorStyles.None, _hud.Anchor);
            Assert.Null(_canvas.MovementLock);

            PointF moved = _hud.Position;
            // While another owner holds MovementLock, a drag must do nothing. Once the lock is
            // free, a drag that starts at (5, 5), away from the HUD, must not move it either.
            _canvas.MovementLock = new object();
            Drag(Point.Round(moved), new Point(0, 0));
            _canvas.MovementLock = null;
            Drag(new Point(5, 5), new Point(300, 300));
            Assert.Equal(moved, _hud.Position);
        }

        [Fact]
        public void DocksToTheEdgeItTouches()
        {
            _canvas.RefreshWindow();
            Point grab = Point.Round(_hud.Position);

            // A drag far past the left edge docks the HUD to the left. After a refresh its
            // background sits at the same 10 pixel margin as at the bottom.
            Drag(grab, new Point(-500, grab.Y - 50));
            _canvas.RefreshWindow();

            Assert.Equal(AnchorStyles.Left, _hud.Anchor);
            Assert.Equal(10f, Background().X, 2);
        }

        [Fact]
        public void DraggingAMarkerSetsACustomRange()
        {
            _hud.ControlEnabled = true;
            _canvas.RefreshWindow();
            Point maxMarker = MarkerCentre(1);

            // A 10 pixel drag of the max marker to the right switches to Custom and raises exactly
            // one event. That event keeps min at 0 and carries the new max.
            Drag(maxMarker, new Point(maxMarker.X + 10, maxMarker.Y));

            Assert.Equal(ScaleRangeType.Custom, _hud.RangeType);
            Assert.Equal(11.047f, _hud.MaxValue, 3);
            ScaleChangedEventArgs change = Assert.Single(_changes);
            Assert.Equal(new object[] { ScaleRangeType.Custom, 0f, _hud.MaxValue }, new object[] { change.RangeType, change.MinValue, change.MaxValue });
        }

        [Fact]
        public void DraggedMinStaysBelowMaxAndStepsByAtLeastATenth()
        {
            _hud.ControlEnabled = true;
            _canvas.RefreshWindow();
            Point minMarker = MarkerCentre(0);
            // A 1000 pixel drag would carry min far past max, so min is expected to stop at max.
            Drag(minMarker, new Point(minMarker.X + 1000, minMarker.Y));
            Assert.True(_hud.MinValue <= _hud.MaxValue);
            Assert.Equal(_hud.MaxValue, _hud.MinValue, 2);

            Point maxMarker = MarkerCentre(1);
            // The same 10 pixel drag that gave 11.047 on a 0..10 span now only reaches 10.011, so
            // the value step per pixel is not fixed.
            Drag(maxMarker, new Point(maxMarker.X + 10, maxMarker.Y));
            Assert.Equal(10.011f, _hud.MaxValue, 3);
        }

        [Fact]
        public void ClickingAMarkerTogglesTheRange()
        {
            _hud.ControlEnabled = true;
            _canvas.RefreshWindow();

            // The first click turns the range to Local. The marker is read again before the second
            // click because the range change may have redrawn it.
            Click(MarkerCentre(0));
            Assert.Equal(ScaleRangeType.Local, _hud.RangeType);
            Click(MarkerCentre(0));

            // The two events carry Local 2..8, then Global 0..10.
            Assert.Equal(new[] { "Local 2 8", "Global 0 10" }, _changes.Select(e => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", e.RangeType, e.MinValue, e.MaxValue)));
        }

        [Fact]
        public void TheClickThatEndsADragDoesNotToggle()
        {
            _hud.ControlEnabled = true;
            _canvas.RefreshWindow();
            Point minMarker = MarkerCentre(0);

            // Done by hand so the release lands on the marker where it is drawn after the move.
            // The MouseClick raised by Release then hits a marker, yet it must not toggle.
            _canvas.Press(minMarker);
            _canvas.Move(new Point(minMarker.X - 10, minMarker.Y));
            _canvas.Release(MarkerCentre(0));
            Assert.Equal(ScaleRangeType.Custom, _hud.RangeType);
            // Only the drag's own Custom change is reported.
            Assert.Single(_changes);

            // A later plain click still toggles, here from Custom to Global.
            Click(MarkerCentre(0));
            Assert.Equal(ScaleRangeType.Global, _hud.RangeType);
        }
    }
}
