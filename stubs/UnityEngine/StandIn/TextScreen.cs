// Stand-in for the Unity engine: the text screen, what a screen would show written out as text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn
{
    public static class TextScreen
    {
        public static string Render()
        {
            StringBuilder screen = new StringBuilder();

            screen.AppendLine("GUI:");
            foreach (string text in GUI.records)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    screen.AppendLine("  " + text.Replace("\n", " / "));
                }
            }

            screen.AppendLine("UI:");
            foreach (Text text in Object.FindObjectsOfType<Text>())
            {
                if (text.enabled)
                {
                    screen.AppendLine("  text " + text.name + ": " + (text.text ?? "").Replace("\n", " / "));
                }
            }
            foreach (Image image in Object.FindObjectsOfType<Image>())
            {
                screen.AppendLine("  image " + image.name + ": " + Format(image.color) + (image.enabled ? "" : " (disabled)"));
            }
            foreach (Slider slider in Object.FindObjectsOfType<Slider>())
            {
                screen.AppendLine("  slider " + slider.name + ": " + Format(slider.value));
            }

            screen.AppendLine("Audio:");
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.isPlaying)
                {
                    screen.AppendLine("  " + source.name + ": " + source.clip.name + ", volume " + Format(source.volume) + (source.loop ? ", loop" : ""));
                }
                if (source.oneShotClip != null && Time.time < source.oneShotEnd)
                {
                    screen.AppendLine("  " + source.name + ": " + source.oneShotClip.name + ", volume " + Format(source.oneShotVolume) + ", one-shot");
                }
            }

            screen.AppendLine("Objects:");
            HashSet<GameObject> shown = new HashSet<GameObject>();
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                if (!renderer.enabled || !shown.Add(renderer.gameObject))
                {
                    continue;
                }
                string line = "  " + renderer.name + " at " + Format(renderer.transform.position);
                if (renderer.transform.localEulerAngles != Vector3.zero)
                {
                    line += " turned " + Format(renderer.transform.localEulerAngles);
                }
                MeshFilter filter = renderer.GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    Mesh mesh = filter.sharedMesh;
                    // Removed triangles keep their slots, with all three indices the same vertex, and draw nothing.
                    int drawn = 0;
                    for (int t = 0; t < mesh.triangleArray.Length; t += 3)
                    {
                        drawn += mesh.triangleArray[t] == mesh.triangleArray[t + 1] && mesh.triangleArray[t] == mesh.triangleArray[t + 2] ? 0 : 1;
                    }
                    line += ": " + mesh.vertexCount + " vertices, " + drawn + " triangles";
                }
                screen.AppendLine(line);
            }
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                foreach (KeyValuePair<AvatarIKGoal, Vector3> goal in animator.ikPositions)
                {
                    screen.AppendLine("  " + animator.name + " IK " + goal.Key + " at " + Format(goal.Value) + ", weight " + Format(animator.ikPositionWeights[goal.Key]));
                }
            }
            return screen.ToString();
        }

        private static string Format(float value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Format(Vector3 v)
        {
            return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")";
        }

        private static string Format(Color c)
        {
            return "RGBA(" + Format(c.r) + ", " + Format(c.g) + ", " + Format(c.b) + ", " + Format(c.a) + ")";
        }
    }
}
