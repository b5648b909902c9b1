using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlissCommandSet
{
    /// <summary>
    /// The entity table. Indices start at 1, because a parent index of 0 means the environment.
    /// </summary>
    internal class Entity
    {
        internal static Dictionary<int, entity> mdEntities = new Dictionary<int, entity>();

        private static int miNextIndex = 1;

        /// <summary>
        /// Gives the entity the next free index, attaches it to its parent and lists it.
        /// </summary>
        internal static void assignEntityID(entity entity, int parentIndex)
        {
            entity.index = miNextIndex++;

            if (parentIndex != 0)
            {
                entity.parent = mdEntities[parentIndex];
                entity.parent.children.Add(entity);
            }

            mdEntities.Add(entity.index, entity);
        }
    }

    /// <summary>
    /// Anything placed in the 3D world. Matrix is the global transform, rebuilt each frame from
    /// the local transforms down the parent chain.
    /// </summary>
    internal class entity
    {
        internal int index;

        internal entity parent;

        internal List<entity> children = new List<entity>();

        internal BliXNA.entityClasses entityClass;

        internal Matrix localMatrix = Matrix.Identity;

        internal Matrix Matrix = Matrix.Identity;

        /// <summary>
        /// Bounds in the entity's own space.
        /// </summary>
        internal BoundingSphere BoundingSphere = new BoundingSphere(Vector3.Zero, 0);

        /// <summary>
        /// 0 is drawn z-buffered, positive before and negative after the z-buffered entities.
        /// </summary>
        internal int DrawOrder = 0;

        internal LinkedListNode<entity> drawListNode;

        /// <summary>
        /// The geometry of a Mesh entity; null for the other classes.
        /// </summary>
        internal mesh mesh;

        internal entity(BliXNA.entityClasses entityClass)
        {
            this.entityClass = entityClass;
        }

        internal Vector3 PositionGlobal
        {
            get { return Matrix.Translation; }
        }

        internal BoundingSphere TransformBoundingSphere(BoundingSphere sphere, Matrix matrix)
        {
            return sphere.Transform(matrix);
        }

        /// <summary>
        /// Sets the global matrix of the given entity and of everything below it.
        /// </summary>
        internal void calculateTransformsRecursive(entity entity, Matrix parentMatrix)
        {
            entity.Matrix = entity.localMatrix * parentMatrix;

            foreach (entity child in entity.children)
            {
                calculateTransformsRecursive(child, entity.Matrix);
            }
        }
    }

    /// <summary>
    /// A light entity. It shines along its forward axis (-Z until it is turned).
    /// </summary>
    internal class light : entity
    {
        /// <summary>
        /// 1 point, 2 directional, 3 spot.
        /// </summary>
        internal int type;

        internal Color DiffuseColor = Color.White;

        internal bool visible = true;

        internal light(int type)
            : base(BliXNA.entityClasses.Light)
        {
            this.type = type;
        }

        internal Vector3 Direction
        {
            get { return Vector3.Normalize(Matrix.Forward); }
        }
    }

    /// <summary>
    /// A camera entity: it looks along its forward axis, clears the screen and sets fog.
    /// </summary>
    internal class camera : entity
    {
        internal Matrix Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), 4f / 3f, 1f, 1000f);

        internal bool modeClsColor = true;

        internal bool modeClsZbuffer = true;

        internal Color clsColor = Color.Black;

        internal bool fogEnabled = false;

        internal Color fogColor = Color.Black;

        internal float fogStart = 1f;

        internal float fogEnd = 1000f;

        internal camera()
            : base(BliXNA.entityClasses.Camera)
        {
        }

        internal Matrix View
        {
            get { return Matrix.Invert(Matrix); }
        }

        /// <summary>
        /// True when some of the sphere lies in front of the camera.
        /// </summary>
        internal bool canSee(BoundingSphere sphere)
        {
            return Vector3.Transform(sphere.Center, View).Z - sphere.Radius < 0;
        }
    }

    /// <summary>
    /// The surfaces of a Mesh entity, each a triangle list of coloured vertices.
    /// </summary>
    internal class mesh
    {
        internal List<VertexPositionColor[]> surfaces = new List<VertexPositionColor[]>();

        private BasicEffect mEffect;

        internal void drawAllSurfaces(camera camera, GraphicsDevice device, entity entity)
        {
            if (mEffect == null)
            {
                mEffect = new BasicEffect(device, null);
                mEffect.VertexColorEnabled = true;
            }

            mEffect.World = entity.Matrix;
            mEffect.View = camera.View;
            mEffect.Projection = camera.Projection;

            Graphics.renderLightsBasic(mEffect);
            Graphics.renderFog(mEffect, camera);

            foreach (VertexPositionColor[] surface in surfaces)
            {
                DrawObject.drawPrimitives(device, mEffect, PrimitiveType.TriangleList, surface, surface.Length / 3);
            }
        }
    }
}
