using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Construct.Model;
using UnityEngine;

namespace Construct
{
    /// <summary>
    /// Builds the raft's sections as objects under the "Raft" object (foundations on the
    /// Foundation layer) and saves and loads them through the data service, under "raft" and,
    /// once the tutorial is done, "raft.tutorial".
    /// </summary>
    public class Builder
    {
        private const string RAFT_KEY = "raft";
        private const string TUTORIAL_KEY = "raft.tutorial";

        private readonly IDataService _data;
        private readonly Constructions _constructions;
        private readonly List<Section> _sections = new List<Section>();
        private readonly List<GameObject> _objects = new List<GameObject>();
        private GameObject _raft;

        public Builder(IDataService data, Constructions constructions)
        {
            _data = data;
            _constructions = constructions;
        }

        public IReadOnlyList<Section> Sections
        {
            get { return _sections; }
        }

        public void Create(Section section, Construction construction)
        {
            var go = new GameObject(construction.Uid);
            go.transform.SetParent(Raft().transform);
            go.transform.localPosition = section.Position;
            go.layer = LayerMask.NameToLayer(section.Orientation == Air.Ground ? "Foundation" : "Default");
            go.AddComponent<BoxCollider>().size = construction.Size;

            _sections.Add(section);
            _objects.Add(go);
            Debug.Log("[Builder] " + construction.Uid + " at " + section.Position);
        }

        /// <summary>
        /// The position of the first section of orientation ground whose spot has no section of
        /// orientation over; the first ground section when all are taken, the raft when there is
        /// none.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air ground, Air over)
        {
            var first = -1;
            for (var i = 0; i < _sections.Count; i++)
            {
                var section = _sections[i];
                if (section.Orientation != ground)
                {
                    continue;
                }
                if (first == -1)
                {
                    first = i;
                }
                if (!_sections.Exists(s => s.Orientation == over && s.X == section.X && s.Y == section.Y && s.Z == section.Z))
                {
                    return _objects[i].transform.position;
                }
            }

            return first == -1 ? Raft().transform.position : _objects[first].transform.position;
        }

        public void Load()
        {
            Load(RAFT_KEY);
        }

        public void LoadTutorial()
        {
            Load(TUTORIAL_KEY);
        }

        public void Save()
        {
            Save(RAFT_KEY);
        }

        public void SaveTutorial()
        {
            Save(TUTORIAL_KEY);
        }

        /// <summary>
        /// Replaces the raft with the sections saved under key; nothing changes when none are.
        /// </summary>
        private void Load(string key)
        {
            if (!_data.Has(key))
            {
                return;
            }

            var sections = _data.GetObject<List<Section>>(key);
            foreach (var go in _objects)
            {
                Object.Destroy(go);
            }
            _objects.Clear();
            _sections.Clear();

            foreach (var section in sections)
            {
                Create(section, _constructions.Find(section.Element));
            }
        }

        private void Save(string key)
        {
            _data.SetObject(key, _sections);
            _data.Save();
        }

        private GameObject Raft()
        {
            if (_raft == null)
            {
                _raft = GameObject.Find("Raft");
            }
            if (_raft == null)
            {
                _raft = new GameObject("Raft");
            }

            return _raft;
        }
    }
}
