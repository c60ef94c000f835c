using System;public enum EChipType{any,earn,lose,length}
