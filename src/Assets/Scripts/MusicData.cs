using System;
using System.Collections.Generic;

namespace Weltavex {
    [Serializable]
    public class MusicData {
        [Serializable]
        public class Beat {
            public float time;
        }

        public List<Beat> beatList;
        public float length;
    }
}
