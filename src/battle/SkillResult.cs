/*
 * Holds one skill use (skill id, user id, target cell and damages) and reads or writes it to a
 * document node, with load choosing the direction.
 */
namespace battle
{
    public class SkillResult
    {
        public int skillId;
        public long user;
        public int x;
        public int y;
        public Damage[] damages;

        public SkillResult ()
        {
            damages = new Damage[0];
        }

        public void OnSerialize (bool load, Document.SNode node)
        {
            if (load) {
                skillId = node.get ("skillId", skillId);
                // A missing user key loads as 0, while the other fields keep their current values.
                user = node.get ("user", 0L);
                x = node.get ("x", x);
                y = node.get ("y", y);
                var ds = node.getChildren ("damages");
                // Without a damages child list, the existing array, empty by default, is kept.
                if (ds != null) {
                    damages = new Damage[ds.Length];
                    for (var ii = 0; ii < ds.Length; ii++) {
                        damages [ii] = new Damage ();
                        damages[ii].OnSerialize(load, ds[ii]);
                    }
                }
            } else {
                node.put ("skillId", skillId);
                node.put ("user", user);
                node.put ("x", x);
                node.put ("y", y);
                // Writes one child per damage, so damages must hold no null entries.
                var ds = node.putChildren ("damages", damages.Length);
                for (var ii = 0; ii < ds.Length; ii++) {
                    damages[ii].OnSerialize(load, ds[ii]);
                }
            }
        }
    }
}
