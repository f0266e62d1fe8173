/*
 * Describes one side in a battle: display fields, a group_id used for alliance checks, and a color
 * packed as 0xRRGGBB. Groups are saved and loaded field by field, and UnityColor unpacks the color
 * for rendering.
 */
using UnityEngine;

namespace battle
{
    public class Group
    {
        /// <summary>
        /// These statics are shared by every Group.
        /// </summary>
        public static long id1 = 0;
        public static long id2 = 0;

        public int id;
        public string name;
        public string icon;
        public int group_id;

        /// <summary>
        /// 颜色
        /// </summary>
        public int color;

        

        public static bool state_eva = false;

        public bool IsFriend(Group group)
        {
            // Only group_id decides friendship, so Groups with different id but the same group_id
            // are friends; a null argument throws.
            return group.group_id == this.group_id;
        }

        public void OnSerialize(bool load, Serialize owner, Document.SNode node)
        {
            if (load)
            {
                this.id = node.get("id", this.id);
                this.name = node.get("name", string.Empty);
                this.icon = node.get("icon", string.Empty);
                this.group_id = node.get("group_id", this.group_id);
                this.color = node.get("color", this.color);
            }
            else
            {
                node.put("id", this.id);
                node.put("name", this.name);
                node.put("icon", this.icon);
                node.put("group_id", this.group_id);
                node.put("color", this.color);
            }
        }

        public Color UnityColor
        {
            get
            {
                // Each channel maps 0..255 to 0..1, so 0xFF0000 gives r = 1 and 0x000000 gives r = 0.
                float r = ((this.color & 0xFF0000) >> 16)/255.0f;
                // Bits above 0xFFFFFF are ignored and alpha is always 1; 0x336699 gives g = 0x66 /
                // 255 = 0.4.
                float g = ((this.color & 0x00FF00) >> 8)/255.0f;
                float b = ((this.color & 0x0000FF))/255.0f;
                Color c = new Color(r, g, b, 1.0f);
                return c;
            }
        }
    }
}
