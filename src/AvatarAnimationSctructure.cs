/*
 * Serializable data for a named avatar animation: each body part holds an ordered list of frames,
 * and each frame stores a name, a 2D position, a per-axis scale and a rotation. The asset itself
 * is a ScriptableObject with a name and body parts, and RootObject repeats that same shape as a
 * plain serializable class. Private fields carry SerializeField so Unity saves them, while the
 * properties give read and write access.
 */
using System.Collections.Generic;
using Ralleno.Common.Enums;
using UnityEngine;

[System.Serializable]
public class AvatarAnimationSctructure : ScriptableObject {
    public string Name;
    public List<BodyPart> BodyParts;

    [System.Serializable]
    public class Frame {
        [SerializeField]
        private string _name;
        [SerializeField]
        private float _positionX;
        [SerializeField]
        private float _positionY;
        [SerializeField]
        private float _scaleX;
        [SerializeField]
        private float _scaleY;
        [SerializeField]
        private float _rotation;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public float PositionX {
            get { return _positionX; }
            set { _positionX = value; }
        }

        public float PositionY {
            get { return _positionY; }
            set { _positionY = value; }
        }

        public float ScaleX {
            get { return _scaleX; }
            set { _scaleX = value; }
        }

        public float ScaleY {
            get { return _scaleY; }
            set { _scaleY = value; }
        }

        public float Rotation {
            get { return _rotation; }
            set { _rotation = value; }
        }
    }

    [System.Serializable]
    public class BodyPart {
        [SerializeField]
        private string _name;
        [SerializeField]
        private List<Frame> _frames;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so a caller that adds frames changes this
        /// body part.
        /// </summary>
        public List<Frame> Frames {
            get { return _frames; }
            set { _frames = value; }
        }
    }

    [System.Serializable]
    public class RootObject {
        [SerializeField]
        private string _name;
        [SerializeField]
        private List<BodyPart> _bodyParts;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public List<BodyPart> BodyParts {
            get { return _bodyParts; }
            set { _bodyParts = value; }
        }
    }
}
