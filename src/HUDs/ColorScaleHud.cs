/*
 * Draws a screen overlay showing a colour-scale texture as a horizontal bar from MinValue to
 * MaxValue. The bar has value labels, an optional title and, when ControlEnabled, min and max drag
 * markers. Every DoRender pass does the following in order: it resolves the range from RangeType,
 * measures padding, picks a label spacing that fits the canvas, and resolves the anchored position
 * before drawing. Mouse input uses the shared MovementLock. Dragging the panel moves and
 * re-anchors it, dragging a marker rescales the range and switches to Custom, and clicking a
 * marker toggles between Global and Local. Range changes raise ScaleChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.HUDs
{
    public sealed class ColorScaleHud : GLScreenOverlayBase
    {
        public static readonly Color DefaultTitleColor = Color.White;
        public static readonly Color DefaultLabelColor = Color.Gold;
        public static readonly Color DefaultCorrectMinMaxColor = Color.LimeGreen;
        public static readonly Color DefaultIncorrectMinMaxColor = Color.Red;
        public static readonly Font DefaultFontType = new Font("Verdana", 12, FontStyle.Bold);
        public static readonly AnchorStyles DefaultAnchor = AnchorStyles.Bottom;
        public static readonly float DefaultOffset = 10.0f;
        public static readonly float DefaultScaleThickness = 20.0f;

        /// <summary>
        /// RenderScale widens the range by this amount on each side, both for the vertex values and
        /// for the colour-scale min and max.
        /// </summary>
        public const float MinMaxOffset = 0.0001f;

        /// <summary>
        /// Both markers are repositioned by PositionControlMarkers on every render, and
        /// GetHitComponentIfAny hit-tests them only when ControlEnabled.
        /// </summary>
        private readonly HudMarker _minControlMarker = new HudMarker();
        private readonly HudMarker _maxControlMarker = new HudMarker();

        /// <summary>
        /// This is set on mouse down when a marker was pressed and cleared on mouse up. While it is
        /// non-null, dragging changes min or max instead of moving the panel.
        /// </summary>
        private GLComponentBase _hitComponent;
        /// <summary>
        /// This is the previous mouse location during a drag. For panel drags, it holds the
        /// window-clamped point.
        /// </summary>
        private Point _lastPoint;
        /// <summary>
        /// This is set by a marker drag so OnMouseClick does not also toggle the range type.
        /// OnMouseUp clears it.
        /// </summary>
        private bool _minMaxModified;
        /// <summary>
        /// Width is the horizontal padding on each side of the bar, and Height is the vertical
        /// padding. Both are set by UpdateBackgroundSize.
        /// </summary>
        private SizeF _backgroundSize;
        /// <summary>
        /// This is the spacing between labels in colour indices, for example 1 to label every
        /// colour. UpdateLabelStep sets it.
        /// </summary>
        private float _labelStep;

        private CountedRef<ManagedTexture> _colorScaleTexture;

        public ColorScaleHud(IUserInteractive userInteraction, bool autoRefresh) : base(userInteraction, autoRefresh)
        {
            BackgroundColor = Color.FromArgb(100, 0, 0, 0);
            LabelColor = DefaultLabelColor;
            Anchor = DefaultAnchor;
            Offset = DefaultOffset;
            TitleColor = DefaultTitleColor;
            CorrectMinMaxColor = DefaultCorrectMinMaxColor;
            IncorrectMinMaxColor = DefaultIncorrectMinMaxColor;
            ScaleThickness = DefaultScaleThickness;
        }

        #region Properties

        public Color BackgroundColor { get; set; }
        public Color LabelColor { get; set; }
        public Color TitleColor { get; set; }
        public Color CorrectMinMaxColor { get; set; }
        public Color IncorrectMinMaxColor { get; set; }
        public float Offset { get; set; }
        public AnchorStyles Anchor { get; set; }
        public PointF Position { get; set; }
        public bool ControlEnabled { get; set; }
        public string Title { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float LocalMin { get; set; }
        public float LocalMax { get; set; }
        public float GlobalMin { get; set; }
        public float GlobalMax { get; set; }
        public float ScaleThickness { get; set; }

        public ScaleRangeType RangeType { get; set; }
        private string RangeTypeString => RangeType.ToString().ToLower();
        private string MinTypeString => RangeTypeString + " min";
        private string MaxTypeString => RangeTypeString + " max";

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get { return _colorScaleTexture; }
            set
            {
                // Never share the owner itself.
                // Otherwise the owner can be disposed accidently.
                // The copy is taken before the previous texture is released, which may be the same one.
                CountedRef<ManagedTexture> copy = value?.Copy();
                RemoveColorScaleTextureIfAny();
                _colorScaleTexture = copy;

                // The overlay is redrawn once the new texture is held.
                AutoRefreshWindow();
            }
        }

        /// <summary>
        /// This gives 0 when no texture is set.
        /// </summary>
        private uint ColorScaleTextureId => ColorScaleTexture?.Value.Identifier ?? 0;
        private int ColorScaleTextureWidth => ColorScaleTexture?.Value.Width ?? 0;
        /// <summary>
        /// Two texels of the width are not counted as colours. For example, a width of 258 gives
        /// 256 colours.
        /// </summary>
        private int NumColors => ColorScaleTextureWidth - 2;

        /// <summary>
        /// Text is measured on the rendering context thread, and the closure writes the
        /// measurements back into the locals. This depends on _backgroundSize and _labelStep, so
        /// UpdateBackgroundSize and UpdateLabelStep must run before it.
        /// </summary>
        private SizeF AbsoluteSize
        {
            get
            {
                float minTextOffset = 0.0f;
                float minSizeForText = 0.0f;

                UserInteractive.RunOnRCThread(() =>
                {
                    SizeF minTextSize = RenderService.GetTextSize(DefaultFontType, MinValue.ToString("F3"));
                    SizeF maxTextSize = RenderService.GetTextSize(DefaultFontType, MaxValue.ToString("F3"));
                    SizeF dotTextSize = RenderService.GetTextSize(DefaultFontType, "O");

                    minTextOffset = Math.Max(minTextSize.Width, maxTextSize.Width) + dotTextSize.Width;
                    // Labels alternate between two rows, so the widths of half the labels are
                    // enough. For example, with a text slot of 60, 256 colours and a step of 64,
                    // there are 256/64+1 = 5 labels, so the width is 60*5/2 = 150.
                    minSizeForText = minTextOffset * ((NumColors / _labelStep) + 1) / 2.0f;
                });

                return new SizeF(minSizeForText + _backgroundSize.Width * 2, ScaleThickness + _backgroundSize.Height * 2);
            }
        }

        #endregion

        #region Non-Public Methods

        /// <summary>
        /// This has an effect only when ControlEnabled. A Custom range keeps whatever MinValue and
        /// MaxValue the user dragged to.
        /// </summary>
        private void AdjustMinMaxValues()
        {
            if (!ControlEnabled)
                return;

            if (RangeType == ScaleRangeType.Global)
            {
                MinValue = GlobalMin;
                MaxValue = GlobalMax;
                return;
            }

            if (RangeType == ScaleRangeType.Local)
            {
                MinValue = LocalMin;
                MaxValue = LocalMax;
            }
        }

        private void UpdateBackgroundSize()
        {
            SizeF minTextSize = RenderService.GetTextSize(DefaultFontType, MinValue.ToString("F3"));
            SizeF maxTextSize = RenderService.GetTextSize(DefaultFontType, MaxValue.ToString("F3"));
            SizeF dotTextSize = RenderService.GetTextSize(DefaultFontType, "O");

            // Half the widest value label plus a dot width, plus 4, is reserved on each side so
            // labels centred on the bar ends fit inside the panel.
            float minHalfTextSize = (Math.Max(minTextSize.Width, maxTextSize.Width) + dotTextSize.Width) * 0.5f + 4;
            float minHeight = dotTextSize.Height;

            if (ControlEnabled)
            {
                SizeF markerTextSize = RenderService.GetTextSize(DefaultFontType, MaxTypeString);
                // With controls, the side padding also has room for a marker and the "<range> max"
                // text.
                minHalfTextSize = Math.Max(minHalfTextSize, dotTextSize.Width + markerTextSize.Width + 8);
            }

            _backgroundSize = new SizeF(minHalfTextSize, minHeight);
        }

        /// <summary>
        /// This tries label counts from most to fewest and keeps the first step at which the whole
        /// panel, plus Offset margins, fits the canvas. Increasing i divides the colours into fewer
        /// equal groups. For example, with 256 colours, i=0 gives a step of 1, and i=2 gives
        /// 256/floor(256/3) = 256/85 ≈ 3.01. If nothing fits, the last step tried remains. If there
        /// are no colours, the loop does not run and _labelStep keeps its earlier value.
        /// </summary>
        private void UpdateLabelStep()
        {
            for (int i = 0; i < NumColors; i++)
            {
                _labelStep = NumColors / (float)Math.Floor(((float)NumColors / (i + 1)));

                SizeF size = AbsoluteSize;
                Size canvasSize = UserInteractive.CanvasSize;

                if (size.Width + 2 * Offset <= canvasSize.Width &&
                    size.Height + 2 * Offset <= canvasSize.Height)
                    break;
            }
        }

        private void UpdatePosition()
        {
            float x = Position.X;
            float y = Position.Y;

            float halfWidth = AbsoluteSize.Width / 2;
            float halfHeight = AbsoluteSize.Height / 2;

            // Left takes precedence over Right, and Top over Bottom. The panel's center is placed
            // so its edge sits Offset pixels from the canvas border.
            if (Anchor.HasFlag(AnchorStyles.Left))
                x = Offset + halfWidth;
            else if (Anchor.HasFlag(AnchorStyles.Right))
                x = UserInteractive.CanvasSize.Width - Offset - halfWidth;

            if (Anchor.HasFlag(AnchorStyles.Top))
                y = Offset + halfHeight;
            else if (Anchor.HasFlag(AnchorStyles.Bottom))
                y = UserInteractive.CanvasSize.Height - Offset - halfHeight;

            // An axis without an anchor keeps its current coordinate. A coordinate of zero, such
            // as the default initial position, is replaced by the canvas center on that axis.
            Position = new PointF(
                Math.Abs(x) > double.Epsilon ? x : UserInteractive.CanvasSize.Width / 2f,
                Math.Abs(y) > double.Epsilon ? y : UserInteractive.CanvasSize.Height / 2f);
        }

        /// <summary>
        /// After a drag, this works out how far the panel plus its Offset margin overhangs each
        /// canvas edge, where a positive value means overhang. It pushes the panel back inside and
        /// anchors it to that edge. Anchor starts as None, so a panel dropped fully inside stays
        /// freely positioned. For example, with half width 100, Offset 10 and X 80, the left
        /// overhang is 30, so X becomes 110 and the Left anchor is set.
        /// </summary>
        private void OffsetPositionAndUpdateAnchor()
        {
            float halfWidth = AbsoluteSize.Width / 2;
            float halfHeight = AbsoluteSize.Height / 2;

            float topOffset = halfHeight + Offset - Position.Y;
            float bottomOffset = Position.Y + halfHeight + Offset - UserInteractive.CanvasSize.Height;

            float leftOffset = halfWidth + Offset - Position.X;
            float rightOffset = Position.X + halfWidth + Offset - UserInteractive.CanvasSize.Width;

            Anchor = AnchorStyles.None;

            // When both opposite sides overhang, as when the panel is larger than the canvas,
            // neither branch applies and that axis stays unanchored.
            if (leftOffset >= 0 && rightOffset < 0)
            {
                Position = new PointF(Position.X + leftOffset, Position.Y);
                Anchor |= AnchorStyles.Left;
            }
            else if (rightOffset >= 0 && leftOffset < 0)
            {
                Position = new PointF(Position.X - rightOffset, Position.Y);
                Anchor |= AnchorStyles.Right;
            }

            if (topOffset >= 0 && bottomOffset < 0)
            {
                Position = new PointF(Position.X, Position.Y + topOffset);
                Anchor |= AnchorStyles.Top;
                return;
            }

            if (bottomOffset >= 0 && topOffset < 0)
            {
                Position = new PointF(Position.X, Position.Y - bottomOffset);
                Anchor |= AnchorStyles.Bottom;
            }
        }

        private void RenderBackground()
        {
            SizeF size = AbsoluteSize;
            SizeF halfSize = new SizeF(size.Width / 2, size.Height / 2);
            // This is the panel's corner: Position minus half the size.
            PointF leftBottom = Position - halfSize;

            RenderService.RenderZAlignedOrthoQuad(new PointF3D(leftBottom.X, leftBottom.Y, 0), size.Width, size.Height, BackgroundColor, true);
        }

        private void RenderScale()
        {
            SizeF size = AbsoluteSize;
            SizeF halfSize = new SizeF(size.Width / 2, size.Height / 2);

            // These are the four corners of the bar inset by the padding. The index list splits
            // them into two triangles, (0,1,2) and (1,2,3).
            float[] vertices = new[]
            {
                Position.X - halfSize.Width + _backgroundSize.Width, Position.Y - halfSize.Height + _backgroundSize.Height, 0,
                Position.X - halfSize.Width + _backgroundSize.Width, Position.Y + halfSize.Height - _backgroundSize.Height, 0,
                Position.X + halfSize.Width - _backgroundSize.Width, Position.Y - halfSize.Height + _backgroundSize.Height, 0,
                Position.X + halfSize.Width - _backgroundSize.Width, Position.Y + halfSize.Height - _backgroundSize.Height, 0
            };

            float widenedMin = MinValue - MinMaxOffset;
            float widenedMax = MaxValue + MinMaxOffset;

            // The two left corners carry the minimum and the two right corners the maximum, so the
            // colour varies horizontally across the bar.
            float[] values = new float[] { widenedMin, widenedMin, widenedMax, widenedMax };
            uint[] indices = new uint[] { 0, 1, 2, 1, 2, 3 };

            // The texture and range must be set before the triangles are drawn, because the valued
            // triangles are coloured through them.
            RenderService.SetCurrentColorScale(ColorScaleTextureId, ColorScaleTextureWidth);
            RenderService.SetColorScaleMinMax(widenedMin, widenedMax);
            RenderService.RenderValuedTriangles(vertices, values, indices, true, false);
        }

        private void RenderScaleLabels()
        {
            SizeF size = AbsoluteSize;
            SizeF scaleSize = new SizeF(size.Width - _backgroundSize.Width * 2, size.Height - _backgroundSize.Height * 2);
            SizeF halfScaleSize = new SizeF(scaleSize.Width / 2, scaleSize.Height / 2);
            // This is the bar width covered by one colour. Labels are placed at multiples of it.
            float oneColorLength = scaleSize.Width / NumColors;

            float baseX = Position.X - halfScaleSize.Width;
            // There are two label rows, one on each side of the bar, about half a padding height
            // away from it.
            float topPosY = Position.Y - halfScaleSize.Height - _backgroundSize.Height * 0.5f - 2.0f;
            float bottomPosY = Position.Y + halfScaleSize.Height + _backgroundSize.Height * 0.5f - 2.0f;

            bool bottomPosition = true;
            // Labels step through colour indices; rounding snaps each label to a colour boundary,
            // and the half-colour allowance keeps the last label when the float steps overshoot.
            // Positions alternate below and above the bar so neighbouring labels do not overlap.
            for (float i = 0; i <= NumColors + 0.5f; i += _labelStep)
            {
                float distance = (float)Math.Round(i) * oneColorLength;
                float ratio = distance / scaleSize.Width;
                // This linearly interpolates between min and max. For example, with Min 0, Max 10
                // and ratio 0.25, the label reads 2.500.
                float labelValue = MinValue * (1.0f - ratio) + MaxValue * ratio;

                PointF3D labelPos = new PointF3D(baseX + distance, bottomPosition ? bottomPosY : topPosY, 0);
                RenderService.RenderText(labelPos, LabelColor, DefaultFontType, labelValue.ToString("F3"), TextAnchorType.BottomCenter, false);

                bottomPosition = !bottomPosition;
            }
        }

        private void RenderTitle()
        {
            if (string.IsNullOrEmpty(Title))
                return;

            SizeF size = AbsoluteSize;
            SizeF titleSize = RenderService.GetTextSize(DefaultFontType, Title);
            // The title is shifted vertically from the center by half the panel height plus half
            // the title height, so it sits just outside the panel edge.
            PointF3D titlePos = new PointF3D(Position.X, Position.Y - size.Height * 0.5f - titleSize.Height * 0.5f, 0);

            // A background quad the size of the title text is drawn under it first, for
            // legibility.
            RenderService.RenderZAlignedOrthoQuad(titlePos - new PointF3D(titleSize.Width * 0.5f, titleSize.Height * 0.5f, 0), titleSize.Width, titleSize.Height, BackgroundColor, true);
            RenderService.RenderText(titlePos, TitleColor, DefaultFontType, Title, TextAnchorType.BottomCenter, false);
        }

        /// <summary>
        /// The markers sit on the bar's vertical center, just outside its left and right ends,
        /// shifted outward by half a text height.
        /// </summary>
        private void PositionControlMarkers()
        {
            SizeF size = AbsoluteSize;
            float dotTextHeight = RenderService.GetTextSize(DefaultFontType, "O").Height;

            _minControlMarker.Position = new PointF(Position.X - size.Width * 0.5f + _backgroundSize.Width - dotTextHeight * 0.5f, Position.Y);
            _maxControlMarker.Position = new PointF(Position.X + size.Width * 0.5f - _backgroundSize.Width + dotTextHeight * 0.5f, Position.Y);
        }

        private void RenderControlMarkers()
        {
            // A marker shows the correct colour only when its value equals the local extreme
            // within double.Epsilon, which in practice means exact equality.
            _minControlMarker.MarkerColor = (Math.Abs(MinValue - LocalMin) < double.Epsilon) ? CorrectMinMaxColor : IncorrectMinMaxColor;
            _maxControlMarker.MarkerColor = (Math.Abs(MaxValue - LocalMax) < double.Epsilon) ? CorrectMinMaxColor : IncorrectMinMaxColor;

            _minControlMarker.Render(RenderService);
            _maxControlMarker.Render(RenderService);
        }

        private void RenderControlMarkerLabels()
        {
            SizeF size = AbsoluteSize;

            // Each label reads the range type name followed by " min" or " max", and sits at the
            // inner top-left and top-right of the panel.
            string minTypeString = MinTypeString;
            string maxTypeString = MaxTypeString;

            if (!string.IsNullOrEmpty(minTypeString))
            {
                SizeF textSize = RenderService.GetTextSize(DefaultFontType, minTypeString);
                PointF3D topLeftPos = new PointF3D(Position.X - size.Width * 0.5f + textSize.Width * 0.5f + 4, Position.Y - 2, 0);

                RenderService.RenderText(topLeftPos, LabelColor, DefaultFontType, minTypeString, TextAnchorType.BottomCenter, false);
            }

            if (!string.IsNullOrEmpty(maxTypeString))
            {
                SizeF textSize = RenderService.GetTextSize(DefaultFontType, maxTypeString);
                PointF3D topRightPos = new PointF3D(Position.X + size.Width * 0.5f - textSize.Width * 0.5f - 4, Position.Y - 2, 0);

                RenderService.RenderText(topRightPos, LabelColor, DefaultFontType, maxTypeString, TextAnchorType.BottomCenter, false);
            }
        }

        /// <summary>
        /// This disposes only this overlay's own counted reference, which the setter obtained by
        /// copying.
        /// </summary>
        private void RemoveColorScaleTextureIfAny()
        {
            if (_colorScaleTexture == null)
                return;

            _colorScaleTexture.Dispose();
            _colorScaleTexture = null;
        }

        #endregion

        #region Unmanaged Resource Actions

        /// <summary>
        /// The order matters here. The range is resolved before text is measured, padding before
        /// label spacing, and spacing before position, because each step reads values set by the
        /// one before. Nothing is drawn until a texture is set.
        /// </summary>
        protected override void DoRender()
        {
            if (ColorScaleTexture == null)
                return;
            
            AdjustMinMaxValues();
            UpdateBackgroundSize();
            UpdateLabelStep();
            UpdatePosition();
            RenderBackground();
            RenderScale();
            RenderScaleLabels();
            RenderTitle();

            if (ControlEnabled)
            {
                PositionControlMarkers();
                RenderControlMarkers();
                RenderControlMarkerLabels();
            }
        }

        protected override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Input is ignored while any holder of the movement lock exists, including this
            // overlay.
            if (UserInteractive.MovementLock != null)
                return;
            
            if (e.Button != MouseButtons.Left)
                return;

            _hitComponent = GetHitComponentIfAny(e.Location);
            // The lock is taken only when a marker or the panel itself was pressed.
            if (_hitComponent == null && !HitTest(e.X, e.Y))
                return;

            _lastPoint = e.Location;
            UserInteractive.MovementLock = this;
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (UserInteractive.MovementLock != null && UserInteractive.MovementLock != this)
                return;

            // During a marker drag the pressed marker is used. Otherwise the marker under the
            // cursor, if any, is used.
            GLComponentBase hitComponent = _hitComponent ?? GetHitComponentIfAny(e.Location);

            if (_hitComponent != null)
            {
                // While dragging a marker, the cursor shows which side of the marker the pointer
                // is on.
                PointF position = ((HudMarker) _hitComponent).Position;
                if (e.X < position.X)
                    UserInteractive.SetCursor(Cursors.PanWest);
                else if (e.X > position.X)
                    UserInteractive.SetCursor(Cursors.PanEast);
                else
                    UserInteractive.SetCursor(Cursors.NoMoveHoriz);
            }
            else if (hitComponent != null)
                UserInteractive.SetCursor(Cursors.NoMoveHoriz);
            else if (UserInteractive.MovementLock == this || HitTest(e.X, e.Y))
                UserInteractive.SetCursor(Cursors.Hand);

            if (UserInteractive.MovementLock == this)
            {
                if (_hitComponent != null)
                {
                    if (_lastPoint.X == e.X)
                        return;

                    RangeType = ScaleRangeType.Custom;
                    // The range is floored at 0.1 so that a collapsed range can still be widened
                    // by dragging.
                    float adjustedMinMaxRange = Math.Max(MaxValue - MinValue, 0.1f);
                    // The change grows exponentially with horizontal distance. For example, moving
                    // 10 pixels right gives 1.01^10 - 1 ≈ 0.105, about 10.5% of the range. Moving
                    // left gives a negative value above -1.
                    float multiplier = ((float) Math.Pow(1.01f, e.X - _lastPoint.X)) - 1;

                    if (hitComponent == _minControlMarker)
                    {
                        MinValue += multiplier * adjustedMinMaxRange;
                        MinValue = Math.Min(MinValue, MaxValue);
                        // Rounds down to three decimals, matching the F3 labels; max rounds up
                        // below. Clamping keeps min not above max.
                        MinValue = (float)Math.Floor(MinValue * 1000) * 0.001f;
                    }
                    else
                    {
                        // Max is rounded up to three decimals and clamped to be at least min.
                        MaxValue += multiplier * adjustedMinMaxRange;
                        MaxValue = Math.Max(MinValue, MaxValue);
                        MaxValue = (float)Math.Ceiling(MaxValue * 1000) * 0.001f;
                    }

                    _lastPoint = e.Location;
                    _minMaxModified = true;
                    OnScaleChanged();
                    AutoRefreshWindow();
                    return;
                }

                // The mouse point is kept within the window, with an Offset margin, before the
                // panel is moved by the difference.
                Point newPoint = ClampPointCoordsToWindow(e.Location, (int) Offset);
                if (_lastPoint.X == newPoint.X && _lastPoint.Y == newPoint.Y)
                    return;

                Position -= new Size(_lastPoint.X - newPoint.X, _lastPoint.Y - newPoint.Y);
                _lastPoint = newPoint;

                // Re-anchoring after each move keeps the panel inside the canvas and lets it stick
                // to the edge it was pushed against.
                OffsetPositionAndUpdateAnchor();
                UserInteractive.RefreshWindow();
            }
        }

        protected override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // The lock and drag state are released only if this overlay holds the lock.
            if (UserInteractive.MovementLock == this)
            {
                UserInteractive.MovementLock = null;
                _hitComponent = null;
                _minMaxModified = false;
            }
        }

        protected override void OnMouseClick(object sender, MouseEventArgs e)
        {
            GLComponentBase hitComponent = _hitComponent ?? GetHitComponentIfAny(e.Location);

            if (hitComponent == null || _minMaxModified)
                return;

            // Global switches to Local, and any other type, including Custom, switches to Global.
            RangeType = RangeType == ScaleRangeType.Global ? ScaleRangeType.Local : ScaleRangeType.Global;
            AdjustMinMaxValues();
            OnScaleChanged();
            AutoRefreshWindow();
        }

        protected override void Destroy()
        {
            RemoveColorScaleTextureIfAny();
        }

        /// <summary>
        /// Min is tested before max, so where the markers overlap, the min marker wins. Without
        /// controls, nothing is ever hit.
        /// </summary>
        private GLComponentBase GetHitComponentIfAny(PointF location)
        {
            if (!ControlEnabled)
                return null;

            if (_minControlMarker.HitTest(location))
                return _minControlMarker;

            if (_maxControlMarker.HitTest(location))
                return _maxControlMarker;

            return null;
        }

        /// <summary>
        /// This tests the whole panel rectangle, including its padding, with inclusive edges.
        /// </summary>
        private bool HitTest(int xPos, int yPos)
        {
            SizeF size = AbsoluteSize;
            SizeF halfSize = new SizeF(size.Width / 2, size.Height / 2);

            float minX = Position.X - halfSize.Width;
            float maxX = Position.X + halfSize.Width;
            float minY = Position.Y - halfSize.Height;
            float maxY = Position.Y + halfSize.Height;

            return xPos >= minX && xPos <= maxX
                && yPos >= minY && yPos <= maxY;
        }

        #endregion Unmanaged Resource Actions

        public event EventHandler<ScaleChangedEventArgs> ScaleChanged;

        private void OnScaleChanged()
        {
            // The arguments carry the range type and values as they are after the change.
            ScaleChanged?.Invoke(this, new ScaleChangedEventArgs(RangeType, MinValue, MaxValue));
        }
    }
}
