// Stand-in for the XNA Framework 3.1 (effects), written for this project from its callers: nothing
// compiles HLSL; an effect's parameters are the global variables its .fx source declares.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    // Values are just stored.
    public class EffectParameter
    {
        private object value;

        internal EffectParameter()
        {
        }

        public void SetValue(bool value)
        {
            this.value = value;
        }

        public void SetValue(int value)
        {
            this.value = value;
        }

        public void SetValue(float value)
        {
            this.value = value;
        }

        public void SetValue(Vector3 value)
        {
            this.value = value;
        }

        public void SetValue(Vector3[] value)
        {
            this.value = (Vector3[])value.Clone();
        }

        public void SetValue(Matrix value)
        {
            this.value = value;
        }

        public int GetValueInt32()
        {
            return (int)value;
        }

        public Vector3 GetValueVector3()
        {
            return (Vector3)value;
        }

        public Vector3[] GetValueVector3Array(int count)
        {
            Vector3[] result = new Vector3[count];
            Array.Copy((Vector3[])value, result, count);
            return result;
        }
    }

    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                parameters[name] = new EffectParameter();
            }
        }

        // Null for a name the effect does not declare.
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                parameters.TryGetValue(name, out parameter);
                return parameter;
            }
        }
    }

    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// Empty in this stub, so a pass sets no shaders or render states on the device, unlike
        /// XNA, where Begin applies the pass.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique()
        {
            // Every technique here has exactly one pass, whatever the .fx source declares; XNA
            // builds the passes from the effect's technique.
            Passes = new ReadOnlyCollection<EffectPass>(new[] { new EffectPass() });
        }

        public ReadOnlyCollection<EffectPass> Passes { get; private set; }
    }

    public class EffectPool
    {
    }

    public class Effect : IDisposable
    {
        internal Effect(GraphicsDevice graphicsDevice, IEnumerable<string> parameterNames)
        {
            GraphicsDevice = graphicsDevice;
            Parameters = new EffectParameterCollection(parameterNames);
            CurrentTechnique = new EffectTechnique();
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public EffectParameterCollection Parameters { get; private set; }

        public EffectTechnique CurrentTechnique { get; set; }

        internal bool IsDisposed { get; private set; }

        /// <summary>
        /// Empty in this stub, so no technique is started, unlike XNA, where Begin starts the
        /// current technique.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        // Names of the global variables declared in HLSL source. Statements are read at brace depth 0:
        // a block with no '=' before it (function, struct, technique) is skipped whole; a block after
        // '=' is an initialiser and belongs to its declaration.
        internal static List<string> ParseParameterNames(string source)
        {
            source = Regex.Replace(source, @"/\*.*?\*/|//[^\n]*|^\s*#[^\n]*", " ",
                                   RegexOptions.Singleline | RegexOptions.Multiline);
            Regex declaration = new Regex(
                @"^\s*(?:(?:uniform|extern|shared|const)\s+)*\w+\s+(\w+)\s*(?:\[\s*\d+\s*\])?\s*(?::\s*\w+\s*)?(?:=.*)?$",
                RegexOptions.Singleline);
            List<string> names = new List<string>();
            StringBuilder statement = new StringBuilder();
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                if (c == '{')
                {
                    int depth = 1;
                    while (depth > 0 && ++i < source.Length)
                    {
                        depth += source[i] == '{' ? 1 : source[i] == '}' ? -1 : 0;
                    }
                    if (statement.ToString().IndexOf('=') < 0)
                    {
                        statement.Clear();
                        SkipSemicolon(source, ref i);
                    }
                }
                else if (c == ';')
                {
                    Match match = declaration.Match(statement.ToString());
                    if (match.Success)
                    {
                        names.Add(match.Groups[1].Value);
                    }
                    statement.Clear();
                }
                else
                {
                    statement.Append(c);
                }
            }
            return names;
        }

        // Steps over the ';' that may close a struct block.
        private static void SkipSemicolon(string source, ref int i)
        {
            int next = i + 1;
            while (next < source.Length && char.IsWhiteSpace(source[next]))
            {
                next++;
            }
            if (next < source.Length && source[next] == ';')
            {
                i = next;
            }
        }
    }

    public class BasicDirectionalLight
    {
        internal BasicDirectionalLight()
        {
        }

        public bool Enabled { get; set; }

        public Vector3 Direction { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public Vector3 SpecularColor { get; set; }
    }

    // Plain stored properties.
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, new string[0])
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DirectionalLight0 = new BasicDirectionalLight();
            DirectionalLight1 = new BasicDirectionalLight();
            DirectionalLight2 = new BasicDirectionalLight();
        }

        public bool VertexColorEnabled { get; set; }

        public bool LightingEnabled { get; set; }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        public BasicDirectionalLight DirectionalLight0 { get; private set; }

        public BasicDirectionalLight DirectionalLight1 { get; private set; }

        public BasicDirectionalLight DirectionalLight2 { get; private set; }

        public bool FogEnabled { get; set; }

        public Vector3 FogColor { get; set; }

        public float FogStart { get; set; }

        public float FogEnd { get; set; }
    }
}
