/*
 * Prints the tools scene's state for the `show` command: first the labels the GUI recorded, then,
 * for each scene object, one line for each feature it carries. Values are read from components,
 * materials, shader globals and, for non-public fields, reflection. One object can yield several
 * lines, and nothing is printed unless the tools scene is current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What `show` prints in the tools scene, as an editor's inspector would show it: the GUI drawn,
/// the meshes, the effects' transforms and material values.
/// </summary>
public static partial class Scenes
{
    public static void ShowTools()
    {
        if (EngineHost.CurrentScene != Tools)
        {
            return;
        }
        foreach (string label in GUI.DrawnLabels)
        {
            Console.WriteLine("GUI: " + label);
        }

        foreach (GameObject go in EngineHost.AllSceneObjects())
        {
            // This suffix is used only on Mesh lines.
            string state = go.activeInHierarchy ? string.Empty : " (inactive)";
            ArenasTester tester = go.GetComponent<ArenasTester>();
            if (tester != null)
            {
                List<string> arenas = new List<string>();
                // Whatever the tester has loaded sits among its children, so the child names stand
                // for the loaded arenas.
                foreach (Transform child in go.transform)
                {
                    arenas.Add(child.name);
                }
                Console.WriteLine("Tester: arena " + (arenas.Count > 0 ? string.Join(", ", arenas) : "none") + ", actor "
                    + (tester.m_actorPrefab.activeSelf ? "active at " + tester.m_actorPrefab.transform.position : "inactive"));
            }
            MeshFilter filter = go.GetComponent<MeshFilter>();
            // && binds tighter than ||, so an object counts as an effect when it has any
            // MonoBehaviour or when its parent has a LightBeam; effects get no Mesh line, which
            // leaves out the ship's beam and the floating crate.
            bool effect = go.GetComponent<MonoBehaviour>() != null || go.transform.parent != null && go.transform.parent.GetComponent<LightBeam>() != null;
            if (filter != null && filter.sharedMesh != null && !effect)
            {
                Console.WriteLine("Mesh " + go.name + state + ": " + Describe(filter.sharedMesh) + (go.isStatic ? ", static" : string.Empty));
            }
            LinearGradientDiffuseBoundsShaderUtil gradient = go.GetComponent<LinearGradientDiffuseBoundsShaderUtil>();
            if (gradient != null)
            {
                Material material = go.GetComponent<MeshRenderer>().sharedMaterial;
                // The gradient bounds are read back from the material the object renders with.
                Console.WriteLine("Gradient " + go.name + ": _MinPos " + V(material.GetVector("_MinPos")) + ", _MaxPos " + V(material.GetVector("_MaxPos")));
            }
            if (go.GetComponent<GlobalWorldGradientReferences>() != null)
            {
                Console.WriteLine("Global gradient: _WorldMinPos " + V(Shader.GetGlobalVector("_WorldMinPos")) + ", _WorldMaxPos " + V(Shader.GetGlobalVector("_WorldMaxPos")));
            }
            if (go.GetComponent<AlienAbduct>() != null)
            {
                // The beam's renderer is kept in LightBeam's field and read here by reflection;
                // its material alpha is what the line reports.
                Material beam = ((MeshRenderer)Field(go.GetComponent<LightBeam>(), "m_LightBeamMeshRenderer")).sharedMaterial;
                Console.WriteLine("Alien " + go.name + ": at " + go.transform.position + ", rotation " + go.transform.eulerAngles + ", beam alpha " + F(beam.color.a));
            }
            if (go.GetComponent<AlienPrey>() != null)
            {
                Console.WriteLine("Prey " + go.name + ": JumpVelocity " + F(go.GetComponent<Animator>().GetFloat("JumpVelocity")));
            }
            if (go.GetComponent<FloatableAnimation>() != null || go.GetComponent<FullScreenQuad>() != null)
            {
                Console.WriteLine("Object " + go.name + ": at " + go.transform.position + ", rotation " + go.transform.eulerAngles + ", scale " + go.transform.localScale);
            }
            PixelBoy pixel = go.GetComponent<PixelBoy>();
            if (pixel != null)
            {
                // w is read directly, while h is read through Field.
                Console.WriteLine("PixelBoy " + go.name + ": " + pixel.w + " x " + Field(pixel, "h"));
            }
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            // A root particle system is listed only with a ParticleSystemController (the
            // fireworks), and a child one only under a TouchParticleEffect (the touch burst).
            if (particles != null && (go.transform.parent == null ? go.GetComponent<ParticleSystemController>() != null : go.transform.parent.GetComponent<TouchParticleEffect>() != null))
            {
                Console.WriteLine("Particles " + go.name + ": " + (particles.isPlaying ? "playing" : "stopped") + " at " + go.transform.position);
            }
            if (go.GetComponent<UIFloatingTextMessage>() != null || go.GetComponent<BounceTextPlayer>() != null)
            {
                Console.WriteLine("Text animation " + go.name + ": \"" + go.GetComponent<Text>().text + "\" at " + go.transform.localPosition + ", scale "
                    + go.transform.localScale + ", alpha " + F(go.GetComponent<Text>().canvasRenderer.GetAlpha()));
            }
            if (go.GetComponent<ObjectSelectionScroll>() != null)
            {
                List<string> items = new List<string>();
                foreach (Transform child in go.transform)
                {
                    items.Add(child.name + " at " + child.localPosition);
                }
                Console.WriteLine("Ring " + go.name + ": " + string.Join(", ", items));
            }
        }
    }

    /// <summary>
    /// Returns the name and vertex count, then, when colours exist, the first colour and the alpha
    /// range; min starts at 1 and max at 0 so any alpha in 0..1 moves them, so the coloured cubes
    /// give "alpha 0.50 to 0.50".
    /// </summary>
    static string Describe(Mesh mesh)
    {
        string text = mesh.name + ", " + mesh.vertexCount + " vertices";
        Color[] colors = mesh.colors;
        if (colors.Length == 0)
        {
            return text + ", no colours";
        }
        float min = 1f;
        float max = 0f;
        foreach (Color c in colors)
        {
            min = Math.Min(min, c.a);
            max = Math.Max(max, c.a);
        }
        return text + ", colour " + colors[0] + ", alpha " + F(min) + " to " + F(max);
    }

    /// <summary>
    /// Reads an instance field by name, whether public or not.
    /// </summary>
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static string V(Vector4 v)
    {
        // The cast drops w, so values print with three components.
        return ((Vector3)v).ToString();
    }

    static string F(float value)
    {
        // Prints two decimals with a dot whatever the machine's culture, so 0.5 prints as 0.50.
        return value.ToString("F2", CultureInfo.InvariantCulture);
    }
}
