using System;

[Serializable]
public class Data0
{
    public int saveStage;
    public int[] saveHidden;

    public Data0(int stage, int[] hidden) {
        // 세이브 데이터 - 클리어한 스테이지와 히든 스테이지
        this.saveStage = stage;
        this.saveHidden = hidden;
    }
}
