/*
 * Tests the scene overlay by rendering it on the recording canvas and comparing the recorded
 * renderer calls, their order and their arguments against expected values. Each test gets a fresh
 * canvas with one overlay registered, so RefreshWindow clears the record and replays only that
 * overlay. Other tests call the components' own methods (transforms, triangle filtering, reference
 * positions, bounding boxes, clearing and disposal). Texture lifetimes are checked through counted
 * references, whose textures throw once the last count is released.
 */
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvas3DProps.Overlays;
using OpenGLCanvasBase;
using Xunit;
using static OpenGLCanvas3DProps.Tests.Recorded;

namespace OpenGLCanvas3DProps.Tests
{
    public class ComponentsOverlayTests
    {
        private readonly StubCanvas _canvas = new StubCanvas();
        private readonly ComponentsOverlay _overlay;

        public ComponentsOverlayTests()
        {
            _overlay = new ComponentsOverlay(_canvas, true);
            _canvas.Overlays.Add(_overlay);
        }

        /// <summary>
        /// Positions become nodes in order, so index i in the single index group names the i-th
        /// position.
        /// </summary>
        private static InnerPolygon Inner(InnerPolygonAppearanceType appearance, uint[] indices, params PointF3D[] positions)
        {
            InnerPolygon polygon = new InnerPolygon { Appearance = appearance };
            polygon.Nodes.AddRange(positions.Select(position => new NodeComponent(position)));
            polygon.SetIndexGroups(new[] { indices });
            return polygon;
        }

        private static InnerPolygon Inner(InnerPolygonAppearanceType appearance)
        {
            // One triangle in the z = 0 plane.
            return Inner(appearance, new uint[] { 0, 1, 2 }, P(0, 0, 0), P(1, 0, 0), P(0, 1, 0));
        }

        private object[] Args(string name)
        {
            // Single fails the test unless exactly one call of that name was recorded in the last
            // frame.
            return Calls(_canvas, name).Single().Args;
        }

        [Fact]
        public void DrawsAScene()
        {
            // VectorMultiplier 2 is expected to double drawn vectors, so the node vector (1, 2, 0)
            // should appear as (2, 4, 0).
            _canvas.VectorMultiplier = 2f;
            _overlay.Nodes.Add(new NodeComponent(P(1, 0, 0)) { Name = "node", Vector = P(1, 2, 0) });
            // A hidden node, a line with a hidden end node and a polyline with one hidden node
            // test what invisibility suppresses.
            _overlay.Nodes.Add(new NodeComponent(P(9, 9, 9)) { Visible = false });
            _overlay.Lines.Add(new LineComponent(new NodeComponent(P(0, 1, 0)), new NodeComponent(P(0, 3, 0))) { Name = "line" });
            _overlay.Lines.Add(new LineComponent(new NodeComponent(P(7, 0, 0)), new NodeComponent(P(8, 0, 0)) { Visible = false }) { PlainLineOnly = true });
            _overlay.Polylines.Add(new PolylineComponent(new NodeComponent(P(0, 0, 0)), new NodeComponent(P(4, 0, 0)), new NodeComponent(P(2, 0, 0)), new NodeComponent(P(3, 0, 0)) { Visible = false })
            {
                PlainLineOnly = true,
                DivisionColors = new[] { Color.Red },
                DivisionLabels = new[] { "first", "second", "third" }
            });
            _overlay.Spheres.Add(new SphereComponent(P(5, 5, 5), 1f));
            _overlay.Cylinders.Add(new CylinderComponent { StartPosition = P(0, 0, 0), EndPosition = P(0, 0, 4) });
            _overlay.InnerPolys.Add(Inner(InnerPolygonAppearanceType.PlainMesh));

            _canvas.RefreshWindow();

            // Crosses are expected only for the visible line's two ends and the visible node, line
            // ends first. The PlainLineOnly line and polyline draw none.
            Assert.Equal(new object[] { P(0, 1, 0), P(0, 3, 0), P(1, 0, 0) }, Calls(_canvas, "RenderInvariantCross").Select(call => call.Args[0]));
            Assert.Equal(P(2, 4, 0), Calls(_canvas, "RenderVector").Single(call => call.Args[0].Equals(P(1, 0, 0))).Args[1]);
            // Only the visible line and one polyline segment, (0,0,0) to (2,0,0) in the first
            // DivisionColors entry, are expected. The line with a hidden end draws nothing.
            Assert.Equal(new[]
            {
                new object[] { P(0, 1, 0), P(0, 3, 0), LineComponent.DefaultLineColor, LineComponent.DefaultLineWidth, false },
                new object[] { P(0, 0, 0), P(2, 0, 0), Color.Red, LineComponent.DefaultLineWidth, false }
            }, Calls(_canvas, "RenderLine").Select(call => call.Args));
            // The sphere is expected in its default colour, with radius 1 and 32 slices and
            // stacks.
            Assert.Equal(new object[] { P(5, 5, 5), SphereComponent.DefaultColor, 1f, 32, 32 }, Args("RenderSphere"));
            // The cylinder is drawn from its midpoint: (0,0,0) to (0,0,4) gives centre (0,0,2) and
            // length 4.
            Assert.Equal(P(0, 0, 2), Args("RenderCylinder")[0]);
            Assert.Equal(4f, Args("RenderCylinder")[4]);
            Assert.Equal(true, Args("RenderTriangles")[3]);
            // The labels come as line, polyline division, node. Only the first division label
            // appears, at (1,0,0), the middle of the drawn segment, and the first label is
            // expected after the cylinder call.
            Assert.Equal(new[] { "line", "first", "node" }, Calls(_canvas, "RenderText").Select(call => call.Args[3]));
            Assert.Equal(P(1, 0, 0), Calls(_canvas, "RenderText")[1].Args[0]);
            int firstLabel = _canvas.RenderService.Calls.FindIndex(call => call.Name == "RenderText");
            Assert.True(firstLabel > _canvas.RenderService.Calls.FindIndex(call => call.Name == "RenderCylinder"));

            // HideLabels removes the component names, but the division label is still expected.
            _canvas.RenderService.HideLabels = true;
            _canvas.RefreshWindow();
            Assert.Equal(new[] { "first" }, Calls(_canvas, "RenderText").Select(call => call.Args[3]));
        }

        [Fact]
        public void ShowsOuterPolygons()
        {
            CountedRef<ManagedTexture> texture = Texture(4);
            // A 2 by 1 quad at the origin whose texture coordinates keep a 0.25 margin in V.
            OuterPolygon textured = OuterPolygon.CreateTexturedQuad(new PointF(0, 0), new SizeF(2, 1), false, 0.25f);
            textured.ImageTexture = texture;
            OuterPolygon flat = OuterPolygon.CreateTexturedQuad(new PointF(5, 5), new SizeF(1, 1), true, 0.25f);
            flat.OverrideColor = Color.Green;
            flat.DisplayOutline = true;
            flat.DisplayNodes = true;
            _overlay.OuterPolys.Add(textured);
            _overlay.OuterPolys.Add(flat);

            _canvas.RefreshWindow();

            // The corners run (0,0), (2,0), (2,1), (0,1) and V runs from 0.25 to 0.75. Two
            // triangles, 0-1-2 and 0-2-3, share the diagonal 0-2. The last argument is the texture
            // id.
            Assert.Equal(new object[]
            {
                new float[] { 0, 0, 0, 2, 0, 0, 2, 1, 0, 0, 1, 0 },
                new float[] { 0, 0.25f, 1, 0.25f, 1, 0.75f, 0, 0.75f },
                new uint[] { 0, 1, 2, 0, 2, 3 },
                texture.Value.Identifier
            }, Args("RenderTexturedTriangles"));
            // The flat quad passes true as its third argument, and its V order is the reverse of
            // the textured quad's 0.25, 0.25, 0.75, 0.75.
            Assert.Equal(new[] { 0.75f, 0.75f, 0.25f, 0.25f }, flat.Nodes.Select(node => node.UVs.Y));
            // OverrideColor colours the untextured quad, and DisplayNodes gives one cross per
            // corner. The outline's last segment closes the loop from (5,6,0) back to (5,5,0) at
            // width 3.
            Assert.Equal(Color.Green, Args("RenderTriangles")[2]);
            Assert.Equal(4, Calls(_canvas, "RenderInvariantCross").Count);
            Assert.Equal(new object[] { P(5, 6, 0), P(5, 5, 0), OuterPolygon.DefaultOutlineColor, 3f, false }, Calls(_canvas, "RenderLine").Last().Args);

            // Without a texture the quad is still drawn through the textured call, with id 0.
            textured.ImageTexture = null;
            _canvas.RefreshWindow();
            Assert.Equal(0u, Args("RenderTexturedTriangles")[3]);
        }

        [Theory]
        [InlineData(PolygonVisibilityType.All, true, true)]
        [InlineData(PolygonVisibilityType.OuterOnly, true, false)]
        [InlineData(PolygonVisibilityType.InnerOnly, false, true)]
        [InlineData(PolygonVisibilityType.None, false, false)]
        public void PolygonVisibilityChoosesTheKindsDrawn(PolygonVisibilityType visibility, bool outerDrawn, bool innerDrawn)
        {
            // Each kind of polygon has a call of its own, so the presence of that call shows
            // whether the kind was drawn.
            _overlay.OuterPolys.Add(OuterPolygon.CreateTexturedQuad(new PointF(0, 0), new SizeF(1, 1), false, 0f));
            _overlay.InnerPolys.Add(Inner(InnerPolygonAppearanceType.PlainPointCloud));
            _overlay.PolygonVisibility = visibility;

            _canvas.RefreshWindow();

            Assert.Equal(outerDrawn, Calls(_canvas, "RenderTexturedTriangles").Any());
            Assert.Equal(innerDrawn, Calls(_canvas, "RenderPointCloud").Any());
        }

        [Fact]
        public void InnerPolygonDrawsValuesTexturesSelectionAndVectors()
        {
            CountedRef<ManagedTexture> texture = Texture(4);
            InnerPolygon polygon = Inner(InnerPolygonAppearanceType.TexturedPolygon);
            // MinValue 1 and MaxValue 3 are expected to be widened by 0.0001, to 0.9999..3.0001.
            polygon.MinValue = 1f;
            polygon.MaxValue = 3f;
            // The index passed to SetImageTexture names a group: 1 fills the second group, and 2,
            // past the end, throws.
            polygon.SetIndexGroups(new[] { new uint[] { 0, 1, 2 }, new uint[] { 0, 2, 1 } });
            polygon.SetImageTexture(texture, 1);
            Assert.Throws<ArgumentException>(() => polygon.SetImageTexture(texture, 2));
            // Node 2 is selected but hidden, so only node 1 at (1,0,0) gets a selection cross.
            polygon.Nodes[1].IsSelected = true;
            polygon.Nodes[2].IsSelected = true;
            polygon.Nodes[2].Visible = false;
            // Vectors attach to nodes by index: the primary (1,0,0) goes to node 0, and the
            // secondaries (0,0,0) and (0,1,0) go to nodes 0 and 1.
            polygon.SetPrimaryVectors(new[] { P(1, 0, 0) });
            polygon.SetSecondaryVectors(new[] { P(0, 0, 0), P(0, 1, 0) });
            _canvas.VectorMultiplier = 2f;
            _overlay.InnerPolys.Add(polygon);

            _canvas.RefreshWindow();

            object[] minMax = Args("SetColorScaleMinMax");
            Assert.Equal(0.9999f, (float)minMax[0], 4);
            Assert.Equal(3.0001f, (float)minMax[1], 4);
            Assert.Equal(new uint[] { 0, texture.Value.Identifier }, Args("RenderTexturedTriangles")[3]);
            Assert.Equal(P(1, 0, 0), Args("RenderInvariantCross")[0]);
            // Vectors close the frame with depth testing off. The primary is at (0,0,0), doubled
            // to (2,0,0). Both secondaries follow, the zero one included: at (0,0,0), and at
            // (1,0,0) as (0,2,0).
            var vectorPass = _canvas.RenderService.Calls.SkipWhile(call => call.Name != "DisableDepthTest").ToList();
            Assert.Equal(new[] { "DisableDepthTest", "RenderVector", "RenderVector", "RenderVector", "EnableDepthTest" }, vectorPass.Select(call => call.Name));
            Assert.Equal(new object[] { P(0, 0, 0), P(2, 0, 0), P(0, 0, 0), P(0, 0, 0), P(1, 0, 0), P(0, 2, 0) },
                vectorPass.Skip(1).Take(3).SelectMany(call => call.Args.Take(2)));
        }

        [Theory]
        [InlineData(InnerPolygonAppearanceType.TextureAndValueMappedPolygon, "RenderTexturedAndValuedTriangles")]
        [InlineData(InnerPolygonAppearanceType.TexturedPolygon, "RenderTexturedTriangles")]
        [InlineData(InnerPolygonAppearanceType.ValueMappedPolygon, "RenderValuedTriangles")]
        [InlineData(InnerPolygonAppearanceType.ValueMappedPolygonWithPlainMesh, "RenderTriangles wireframe, RenderValuedTriangles")]
        [InlineData(InnerPolygonAppearanceType.PlainPolygon, "RenderTriangles")]
        [InlineData(InnerPolygonAppearanceType.ValueMappedMesh, "RenderValuedTriangles wireframe")]
        [InlineData(InnerPolygonAppearanceType.PlainMesh, "RenderTriangles wireframe")]
        [InlineData(InnerPolygonAppearanceType.ValueMappedPointCloud, "RenderValuedPointCloud")]
        [InlineData(InnerPolygonAppearanceType.PlainPointCloud, "RenderPointCloud")]
        public void EachInnerAppearanceDrawsThroughItsOwnCall(InnerPolygonAppearanceType appearance, string expected)
        {
            _overlay.InnerPolys.Add(Inner(appearance));

            _canvas.RefreshWindow();

            // Keeps the calls between SetColorScaleMinMax and DisableDepthTest, which are the
            // polygon's own draw calls. " wireframe" marks a call whose last argument is true,
            // which only the methods ending in a bool can have.
            var drawn = _canvas.RenderService.Calls.SkipWhile(call => call.Name != "SetColorScaleMinMax").Skip(1).TakeWhile(call => call.Name != "DisableDepthTest");
            // For ValueMappedPolygonWithPlainMesh, the wireframe mesh is expected before the
            // valued fill.
            Assert.Equal(expected, string.Join(", ", drawn.Select(call => call.Name + (true.Equals(call.Args.Last()) ? " wireframe" : ""))));
        }

        [Fact]
        public void ZOrderingDrawsFarthestTrianglesFirst()
        {
            // The second triangle lies at z = 5. The stub's NDC transform returns points
            // unchanged, so z serves directly as depth.
            InnerPolygon polygon = Inner(InnerPolygonAppearanceType.ValueMappedPolygon, new uint[] { 0, 1, 2, 3, 4, 5 },
                P(0, 0, 0), P(1, 0, 0), P(0, 1, 0), P(0, 0, 5), P(1, 0, 5), P(0, 1, 5));
            polygon.TriangleZOrderingEnabled = true;
            _overlay.InnerPolys.Add(polygon);

            _canvas.RefreshWindow();
            // The z = 5 triangle's indices are expected first.
            Assert.Equal(new uint[] { 3, 4, 5, 0, 1, 2 }, Args("RenderValuedTriangles")[2]);

            // Ordering is also switched on and rendered for a point cloud. Once ordering is off
            // and the appearance draws triangles, the stored index order must come back unchanged.
            InnerPolygon cloud = Inner(InnerPolygonAppearanceType.PlainPointCloud, new uint[] { 0, 1, 2, 3, 4, 5 },
                P(0, 0, 0), P(1, 0, 0), P(0, 1, 0), P(0, 0, 5), P(1, 0, 5), P(0, 1, 5));
            cloud.TriangleZOrderingEnabled = true;
            _overlay.InnerPolys[0] = cloud;
            _canvas.RefreshWindow();
            cloud.TriangleZOrderingEnabled = false;
            cloud.Appearance = InnerPolygonAppearanceType.ValueMappedPolygon;
            _canvas.RefreshWindow();
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5 }, Args("RenderValuedTriangles")[2]);
        }

        [Fact]
        public void FilterKeepsTrianglesOfVisibleNodes()
        {
            InnerPolygon polygon = Inner(InnerPolygonAppearanceType.ValueMappedPolygon, new uint[] { 0, 1, 2, 1, 2, 3 },
                P(0, 0, 0), P(1, 0, 0), P(0, 1, 0), P(1, 1, 0));
            // The filter runs while node 3 is hidden, so triangle 1-2-3 is removed; showing the
            // node again must not bring it back.
            polygon.Nodes[3].Visible = false;
            polygon.FilterOutInvalidTriangles();
            polygon.Nodes[3].Visible = true;
            _overlay.InnerPolys.Add(polygon);

            _canvas.RefreshWindow();

            Assert.Equal(new uint[] { 0, 1, 2 }, Args("RenderValuedTriangles")[2]);
        }

        [Fact]
        public void TransformsBuildUpWithoutAnOriginAndNotWithOne()
        {
            OuterPolygon quad = OuterPolygon.CreateTexturedQuad(new PointF(0, 0), new SizeF(2, 2), false, 0f);
            _overlay.OuterPolys.Add(quad);
            // Hidden nodes are left out of transforms: node 3 stays at (0,2,0) while two
            // translations carry node 0 to (2,0,0).
            quad.Nodes[3].Visible = false;
            quad.SetTranslation(1, 0, 0);
            // Without a saved origin, each call adds to the previous one.
            quad.SetTranslation(1, 0, 0);
            Assert.Equal(P(2, 0, 0), quad.Nodes[0].Position);
            Assert.Equal(P(0, 2, 0), quad.Nodes[3].Position);
            quad.Nodes[3].Position = P(2, 2, 0);
            quad.Nodes[3].Visible = true;
            // Two 90 degree turns make a half turn, and (4,2,0) is node 0 at (2,0,0) turned about
            // the nodes' centre (3,1,0).
            quad.SetRotation(0, 0, 90);
            quad.SetRotation(0, 0, 90);
            Near(P(4, 2, 0), quad.Nodes[0].Position);

            // With an origin saved, each call replaces the previous one of its kind from the saved
            // positions. Two translations by 1 leave node 0 at x = 5, not 6.
            quad.SetAsOriginForTransformations();
            quad.SetTranslation(1, 0, 0);
            quad.SetTranslation(1, 0, 0);
            Near(P(5, 2, 0), quad.Nodes[0].Position);
            // (3,0,0): node 0 is saved at (4,2,0), offset (1,1) from the centre (3,1). Mirrored in
            // x it becomes (-1,1), and turned 90 degrees (-1,-1). Back at the centre that is
            // (2,0), and the kept translation of 1 adds the rest.
            quad.SetFlip(true, false, false);
            quad.SetRotation(0, 0, 90);
            Near(P(3, 0, 0), quad.Nodes[0].Position);

            // After ResetOrigin, transforms add again to the current (3,0,0), giving (4,0,0). The
            // render then shows this as the first x coordinate.
            quad.ResetOrigin();
            quad.SetTranslation(1, 0, 0);
            Near(P(4, 0, 0), quad.Nodes[0].Position);

            _canvas.RefreshWindow();
            Assert.Equal(4f, ((float[])Args("RenderTexturedTriangles")[0])[0], 3);
        }

        [Fact]
        public void ReferenceLinesJoinSavedAndCurrentPositions()
        {
            NodeComponent moved = new NodeComponent(P(0, 0, 0));
            NodeComponent hidden = new NodeComponent(P(1, 0, 0));
            _overlay.Nodes.Add(moved);
            _overlay.Nodes.Add(hidden);
            _overlay.LineColor = Color.Cyan;
            // Saves the current positions. After the move, the visible node gets a line from its
            // saved to its current position in LineColor at width 1.5. The hidden node gets none.
            _overlay.SetAsReference();
            moved.Position = P(0, 5, 0);
            hidden.Visible = false;

            _canvas.RefreshWindow();

            Assert.Equal(new object[] { P(0, 0, 0), P(0, 5, 0), Color.Cyan, 1.5f, false }, Args("RenderLine"));
        }

        [Fact]
        public void BoundingBoxFramesVisibleNodesPaddedBySize()
        {
            // An overlay with no components gives no box.
            Assert.Null(_overlay.CalculateBoundingBox());
            _overlay.Nodes.Add(new NodeComponent(P(0, 0, 0), Color.Red, 1f));
            _overlay.Nodes.Add(new NodeComponent(P(100, 100, 100)) { Visible = false });
            _overlay.OuterPolys.Add(OuterPolygon.CreateTexturedQuad(new PointF(2, 2), new SizeF(2, 1), false, 0f));
            InnerPolygon inner = new InnerPolygon();
            inner.Nodes.Add(new NodeComponent(P(-3, 0, 0), Color.Red, 0.5f));
            _overlay.InnerPolys.Add(inner);
            _overlay.PolygonVisibility = PolygonVisibilityType.None;

            RectangleF3D box = _overlay.CalculateBoundingBox().Value;

            // The numbers fit each visible node padded by its own size. In x: -3 - 0.5 = -3.5 up
            // to the quad's 4 + 1.25 = 5.25. In y: 0 - 1 = -1 up to 3 + 1.25 = 4.25. In z: plus or
            // minus 1.25. The hidden node at 100 is left out, and the polygons count even though
            // PolygonVisibility is None.
            Assert.Equal(P(-3.5f, -1f, -1.25f), box.Location);
            Assert.Equal(P(8.75f, 5.25f, 2.5f), box.Size);
        }

        [Fact]
        public void ClearDisposesComponentsAndRefreshes()
        {
            // Clearing an empty overlay must record nothing.
            _overlay.Clear();
            Assert.Empty(_canvas.RenderService.Calls);

            CountedRef<ManagedTexture> texture = Texture(4);
            OuterPolygon quad = OuterPolygon.CreateTexturedQuad(new PointF(0, 0), new SizeF(1, 1), false, 0f);
            quad.ImageTexture = texture;
            _overlay.OuterPolys.Add(quad);
            _overlay.Nodes.Add(new NodeComponent());

            // Clearing a filled overlay empties Components and redraws a frame that holds only
            // SetCurrentColorScale.
            _overlay.Clear();

            Assert.Empty(_overlay.Components);
            Assert.Equal(new[] { "SetCurrentColorScale" }, _canvas.RenderService.Calls.Select(call => call.Name));
            // The texture outlives Clear because the test still holds its own count. Releasing
            // that count disposes it, which shows that Clear released the quad's share.
            Assert.Equal(4, texture.Value.Width);
            texture.Dispose();
            Assert.Throws<ObjectDisposedException>(() => texture.Value.Width);
        }

        [Fact]
        public void ColorScaleTextureIsPushedToTheRenderer()
        {
            CountedRef<ManagedTexture> texture = Texture(258);
            _overlay.Nodes.Add(new NodeComponent());
            // The setter records exactly one call, with the texture's id and width 258, even
            // though a node is present.
            _overlay.ColorScaleTexture = texture;
            Assert.Equal(new[] { new object[] { texture.Value.Identifier, 258 } }, _canvas.RenderService.Calls.Select(call => call.Args));

            _overlay.InnerPolys.Add(Inner(InnerPolygonAppearanceType.PlainMesh));
            _canvas.RefreshWindow();
            Assert.Equal(new object[] { texture.Value.Identifier, 258 }, Args("SetCurrentColorScale"));

            // Setting null records id 0 and width 0 in a fresh frame. The Single checks would fail
            // if the previous frame's calls had been kept.
            _overlay.ColorScaleTexture = null;
            Assert.Equal(new object[] { 0u, 0 }, Args("SetCurrentColorScale"));
            Assert.Single(Calls(_canvas, "RenderTriangles"));
        }

        [Fact]
        public void ReleasedCopiesLeaveTheOwnersTextureAlive()
        {
            CountedRef<ManagedTexture> texture = Texture(258);
            // The texture is set twice and shared with the quad and the inner polygon. If any of
            // these kept a count after release, the final Dispose would not reach zero.
            _overlay.ColorScaleTexture = texture;
            _overlay.ColorScaleTexture = texture;
            OuterPolygon quad = new OuterPolygon { ImageTexture = texture };
            InnerPolygon inner = Inner(InnerPolygonAppearanceType.TexturedPolygon);
            inner.SetImageTexture(texture, 0);
            _overlay.OuterPolys.Add(quad);
            _overlay.InnerPolys.Add(inner);

            // Disposing the overlay leaves the texture alive while the test holds its count.
            _overlay.Dispose();
            Assert.Equal(258, texture.Value.Width);

            // A share taken after disposal is dropped again when SetIndexGroups replaces the
            // groups. The test's Dispose is then the last release, and Width throws.
            inner.SetImageTexture(texture, 0);
            inner.SetIndexGroups(new[] { new uint[0], new uint[0] });
            texture.Dispose();
            Assert.Throws<ObjectDisposedException>(() => texture.Value.Width);
        }
    }
}
