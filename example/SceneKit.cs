// The host's part: the small makers the three scene builders share, standing in for what a scene
// file holds: objects with their components, UI elements, buttons and tiles with their event
// wiring, the camera rig, and the serialized fields of the scripts.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace Example
{
    static class SceneKit
    {
        public static GameObject Obj(string name, GameObject parent, params Type[] components)
        {
            GameObject obj = new GameObject(name, components);
            if (parent != null)
            {
                obj.transform.SetParent(parent.transform, false);
            }
            return obj;
        }

        public static GameObject Ui(string name, GameObject parent, float x, float y, float width, float height, params Type[] components)
        {
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            components.CopyTo(all, 1);
            GameObject obj = Obj(name, parent, all);
            obj.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)obj.transform).sizeDelta = new Vector2(width, height);
            obj.layer = 5;
            return obj;
        }

        public static Text Label(string name, GameObject parent, float x, float y, string text)
        {
            Text label = Ui(name, parent, x, y, 160, 30, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        // A gaze button: Image, Button and the gaze handler; select runs the UI event.
        public static GameObject Button(string name, GameObject parent, float x, float y, Action select, string sprite = null)
        {
            GameObject button = Ui(name, parent, x, y, 60, 60, typeof(Image), typeof(Button), typeof(VRGazeHandler));
            if (sprite != null)
            {
                button.GetComponent<Image>().sprite = Resources.Load<Sprite>(sprite);
            }
            Host.Wire(button, select);
            return button;
        }

        // A wall tile: a button with its attribute and the children TextName, ImageTextShadow and
        // ImageFocusEdge; select gets the tile.
        public static GameObject Tile(string name, GameObject parent, int index, Type attribute, Action<GameObject> select)
        {
            GameObject tile = Ui(name, parent, -300 + 200 * (index % 4), 100 - 200 * (index / 4), 160, 160,
                                 typeof(Image), typeof(Button), attribute, typeof(VRGazeHandler));
            Label("TextName", tile, 0, -70, string.Empty);
            Ui("ImageTextShadow", tile, 0, -70, 160, 30, typeof(Image));
            Ui("ImageFocusEdge", tile, 0, 0, 170, 170, typeof(Image)).SetActive(false);
            Host.Wire(tile, () => select(tile));
            return tile;
        }

        // The head (GvrMain with the viewer on Cardboard, OculusMain on Oculus) and MainCamera
        // with the VR input, reticle, selection radial and fade; GVR's right-eye camera and the
        // camera's UI under it.
        public static GameObject Rig()
        {
            bool cardboard = Host.Sdk != "Oculus";
            GameObject head = cardboard ? Obj("GvrMain", null, typeof(GvrViewer)) : Obj("OculusMain", null);
            GameObject camera = Obj("MainCamera", head, typeof(Camera), typeof(VRInput), typeof(Reticle),
                                    typeof(SelectionRadial), typeof(VRCameraFade));
            camera.tag = "MainCamera";
            Obj("Main Camera Right", camera, typeof(Camera));
            Obj("VRCameraUI", camera);
            return head;
        }

        // Sets serialized fields (public or private) as the scene file gives them: name, value, ...
        public static void Set(object target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo field = null;
                for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
                {
                    field = t.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                }
                if (field == null)
                {
                    throw new MissingFieldException(target.GetType().Name, (string)fields[i]);
                }
                field.SetValue(target, fields[i + 1]);
            }
        }

        public static T[] Components<T>(GameObject[] objects)
        {
            return Array.ConvertAll(objects, o => o.GetComponent<T>());
        }
    }
}
