using System; using UnityEngine; // placeholder, owned by helper M3
[Serializable] public class object_class {}
[Serializable] public class object_output_class {}
[Serializable] public class tree_class {}
[Serializable] public class tree_output_class {}
[Serializable] public class distance_class {}
public class save_template : MonoBehaviour {}
public class save_trees : MonoBehaviour {}
public class save_grass : MonoBehaviour {}
public class c : MonoBehaviour {}
