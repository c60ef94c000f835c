using System;public enum EChipColor{any,blue,green,red,black,total,length}
