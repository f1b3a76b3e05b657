// Stands in for the Spine runtime (Spine, Spine.Unity.SkeletonAnimator): a skeleton renderer without art.
// Slots and attachments are found by name or made on first use; slot colours, attachments and flips are
// stored. The animation itself is played by the object's Animator.
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
    public class Attachment {
        public readonly string Name;
        public Attachment(string name) { Name = name; }
    }

    public class Slot {
        public readonly string Name;
        public Color color = Color.white;
        public Attachment Attachment;
        public bool LockAttach;     // keeps Attachment until cleared
        public Slot(string name) { Name = name; }
        public void SetColor(Color c) { color = c; }
    }

    public class Skeleton {
        internal object owner;
        public bool FlipX, FlipY;
        readonly List<Slot> m_slots = new List<Slot>();
        readonly Dictionary<string, Attachment> m_attachments = new Dictionary<string, Attachment>();

        public Slot FindSlot(string name) {
            var slot = m_slots.Find(s => s.Name == name);
            if (slot == null) m_slots.Add(slot = new Slot(name));
            return slot;
        }

        public Attachment GetAttachment(string slotName, string attachmentName) {
            string key = slotName + "/" + attachmentName;
            Attachment a;
            if (!m_attachments.TryGetValue(key, out a)) m_attachments[key] = a = new Attachment(attachmentName);
            return a;
        }
    }
}

namespace Spine.Unity {
    public class SkeletonAnimator : MonoBehaviour {
        public string[] separatorSlotNames = new string[0];   // set as the inspector would
        Skeleton m_skeleton;
        List<Slot> m_separatorSlots;

        // A copy made by Instantiate builds its own skeleton instead of sharing the template's.
        public Skeleton skeleton { get { if (m_skeleton == null || m_skeleton.owner != (object)this) Initialize(true); return m_skeleton; } }
        public List<Slot> separatorSlots { get { return skeleton == null ? null : m_separatorSlots; } }

        void Awake() { Initialize(false); }

        public void Initialize(bool overwrite) {
            if (!overwrite && m_skeleton != null && m_skeleton.owner == (object)this) return;
            m_skeleton = new Skeleton { owner = this };
            m_separatorSlots = new List<Slot>();
            foreach (var name in separatorSlotNames) m_separatorSlots.Add(m_skeleton.FindSlot(name));
        }
    }
}
