using System;public enum EHandType{eNone,eHands,eScoring,eGameState}
