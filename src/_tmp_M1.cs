using System; using UnityEngine; // placeholder, owned by helper M1
[Serializable] public class prelayer_class {}
[Serializable] public class layer_class {}
[Serializable] public class prefilter_class {}
[Serializable] public class presubfilter_class {}
[Serializable] public class filter_class {}
[Serializable] public class subfilter_class {}
[Serializable] public class animation_curve_class {}
[Serializable] public class precolor_range_class {}
[Serializable] public class color_range_class {}
