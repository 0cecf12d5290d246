using System; using UnityEngine; // placeholder, owned by helper M2
[Serializable] public class terrain_class {}
[Serializable] public class area_class {}
[Serializable] public class tile_class {}
[Serializable] public class splatPrototype_class {}
[Serializable] public class treePrototype_class {}
[Serializable] public class detailPrototype_class {}
[Serializable] public class settings_class {}
[Serializable] public class raw_class {}
[Serializable] public class raw_file_class {}
[Serializable] public class image_class {}
[Serializable] public class remarks_class {}
[Serializable] public class texture_tool_class {}
[Serializable] public class pattern_tool_class {}
[Serializable] public class heightmap_tool_class {}
[Serializable] public class detail_class {}
