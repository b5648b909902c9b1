using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static BlissCommandSet.BliXNA;

namespace BlissCommandSet
{
    // Light commands    
    /// <summary>
    /// This class initializes lights within the simulation.
    /// </summary>
    public class Light
    {
        /// <summary>
        /// Set the global ambient color of lights
        /// </summary>
        /// <param name="red">amount of red [0-255]</param>
        /// <param name="green">amount of green [0-255]</param>
        /// <param name="blue">amount of blue [0-255]</param>
        public static void Ambient(float red, float green, float blue)
        {
            // Dividing by 255 maps the 0-255 range onto the 0-1 floats that Color takes, so 128
            // becomes about 0.502.
            Ambient(new Color(red / 255,
                              green / 255,
                              blue / 255));
        }

        /// <summary>
        /// Set the global ambient color of lights
        /// </summary>
        /// <param name="color">light color</param>
        public static void Ambient(Color color)
        {
            // Stored as a Vector3 because both shader paths take the ambient colour in that form.
            gvAmbientLightColor = color.ToVector3();
        }

        /// <summary>
        /// Create a Light entity.  This will use the environment/viewer's frame as an origin.
        /// </summary>
        /// <returns>index of light entity</returns>
        public static int Create()
        {
            return Create(1, 0);
        }

        /// <summary>
        /// Create a Light entity.  This will use the environment/viewer's frame as an origin.
        /// </summary>
        /// <param name="type">type of light (1 - point, 2 - directional, 3 - spot)</param>
        /// <returns>index of light entity</returns>
        public static int Create(int type)
        {
            return Create(type, 0);
        }

        /// <summary>
        /// Create a Light entity
        /// </summary>
        /// <param name="type">type of light (1 - point, 2 - directional, 3 - spot)</param>
        /// <param name="parent">entity index of parent (0 for environment)</param>
        /// <returns>index of light entity</returns>
        public static int Create(int type, int parent)
        {
            light newlight = new light(type);

            // The entity gets its index and parent here, before it is listed, so the index
            // returned below is already assigned.
            Entity.assignEntityID(newlight, parent);

            maLightList.AddLast(newlight);

            return newlight.index;
        }


        /// <summary>
        /// Set the diffuse color of the light.
        /// </summary>
        /// <param name="light">Entity index of light</param>
        /// <param name="red">amount of red [0-255]</param>
        /// <param name="green">amount of green [0-255]</param>
        /// <param name="blue">amount of blue [0-255]</param>
        public static void Color(int light,
                                 float red, float green, float blue)
        {
            Color(light,
                  new Color(red / 255,
                            green / 255,
                            blue / 255));
        }

        /// <summary>
        /// Set the diffuse color of the light.
        /// </summary>
        /// <param name="lightIndex">Entity index of light</param>
        /// <param name="color">light color</param>
        public static void Color(int lightIndex, Color color)
        {
            entity e = Entity.mdEntities[lightIndex];
            // The class is checked before the cast so that an index naming a non-light entity
            // leaves everything unchanged.
            if (e.entityClass == entityClasses.Light)
            {
                light l = e as light;
                if (l != null)
                {
                    l.DiffuseColor = color;
                }
            }
        }

        /// <summary>
        /// Mid grey ambient until Ambient is called.
        /// </summary>
        internal static Vector3 gvAmbientLightColor = new Vector3(.5f, .5f, .5f);
        /// <summary>
        /// Lights stay in creation order, so the earliest created lights fill the eight shader
        /// slots and the three BasicEffect slots.
        /// </summary>
        internal static LinkedList<light> maLightList = new LinkedList<light>();
        static int miLightCount = 0;
        /// <summary>
        /// These arrays always hold maxLight entries. Slots past the lights gathered this frame are
        /// not cleared and keep their earlier values.
        /// </summary>
        static Vector3[] maLightPosition = new Vector3[maxLight];
        static Vector3[] maLightDirection = new Vector3[maxLight];
        static Vector3[] maLightColor = new Vector3[maxLight];
        static Vector3[] maLightSpecularColor = new Vector3[maxLight];
        const int maxLight = 8;

        /// <summary>
        /// Copies light data into the fixed arrays once per frame so both passToShader overloads
        /// read the same snapshot. Lights past the first maxLight are left out of the count.
        /// </summary>
        internal static void setupLights()
        {
            int count = 0;
            entity e;

            foreach (light l in maLightList)
            {
                if (count < maxLight)
                {
                    e = l;
                    // The global position is read so that lights attached to a parent follow its
                    // transform.
                    maLightPosition[count] = e.PositionGlobal;
                    maLightDirection[count] = l.Direction;
                    maLightColor[count] = l.DiffuseColor.ToVector3();
                    // The specular colour is taken from the diffuse colour, because a light has no
                    // separate specular setting here.
                    maLightSpecularColor[count] = l.DiffuseColor.ToVector3();
                    ++count;
                }
            }
            miLightCount = count;
        }

        internal static void passToShader(Effect effect)
        {
            // The effect must declare every parameter name used below. The full arrays are sent,
            // and xLightCount tells the shader how many entries to use.
            effect.Parameters["xAmbientLightColor"].SetValue(gvAmbientLightColor);
            effect.Parameters["xLightCount"].SetValue(miLightCount);
            effect.Parameters["xLightPosition"].SetValue(maLightPosition);
            effect.Parameters["xLightDirection"].SetValue(maLightDirection);
            effect.Parameters["xLightColor"].SetValue(maLightColor);
            effect.Parameters["xLightSpecularColor"].SetValue(maLightSpecularColor);
        }

        internal static void passToShader(BasicEffect effect)
        {
            effect.AmbientLightColor = gvAmbientLightColor;
            // BasicEffect has only three directional lights, so only the first three gathered
            // lights are used. Positions are not passed, so every light here is applied as
            // directional.
            for (int i = 0; i < miLightCount && i < 3; ++i)
            {
                switch (i)
                {
                    case 0:
                        effect.DirectionalLight0.Enabled = true;
                        effect.DirectionalLight0.Direction = maLightDirection[i];
                        effect.DirectionalLight0.DiffuseColor = maLightColor[i];
                        effect.DirectionalLight0.SpecularColor = maLightSpecularColor[i];
                        break;
                    case 1:
                        effect.DirectionalLight1.Enabled = true;
                        effect.DirectionalLight1.Direction = maLightDirection[i];
                        effect.DirectionalLight1.DiffuseColor = maLightColor[i];
                        effect.DirectionalLight1.SpecularColor = maLightSpecularColor[i];
                        break;
                    case 2:
                        effect.DirectionalLight2.Enabled = true;
                        effect.DirectionalLight2.Direction = maLightDirection[i];
                        effect.DirectionalLight2.DiffuseColor = maLightColor[i];
                        effect.DirectionalLight2.SpecularColor = maLightSpecularColor[i];
                        break;
                }
            }
        }
    }
}
