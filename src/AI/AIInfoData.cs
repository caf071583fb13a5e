/*
 * Holds AI definition data as plain classes of int fields, gathered into AIInfo as five flat
 * arrays of strategies, acts, judges, conditions and jobs. Nothing here defines behaviour, so how
 * the index, count and next fields are read is left to the code that consumes these arrays.
 */
using UnityEngine;

namespace AI {
    // 条件格納
    public class AIConditionData {
        public int condNo;
        public int condParam1;
        public int condParam2;
        public int condParam3;
        public int condParam4;
    }

    // 判断情報格納
    public class AIJudgeInfo {
        public int condIndex;
        public int condNum;
    }

    // タスク格納
    public class AIJobData {
        public int jobNo;
        public int jobParam1;
        public int jobParam2;
        public int jobParam3;
        public int jobParam4;
        public int jobNext;
    }

    // アクション格納
    public class AIActInfo {
        public int judgeIndex;
        public int jobIndex;
    }

    // 戦略格納
    public class AIStrategyInfo {
        public int actIndex;
        public int actNum;
    }

    // 定義情報格納
    public class AIInfo {
        public AIStrategyInfo[]     strategyInfos;
        public AIActInfo[]          actInfos;
        public AIJudgeInfo[]        judgeInfos;
        public AIConditionData[]    conds;
        public AIJobData[]          jobs;
    }
}
