/*
 * Event kinds raised in the game background, from customer deliveries and elevator input to guide
 * completion.
 */
namespace LorleVan
{
    public enum BackgroundEventType
    {
        CustomerGotPrice,   //顾客拿到物品
        ManualElevatorClicked,  //电梯手动按键
        ElevatorManagerUnlocked,    //电梯管理
        ShowCustomer,       //显示客人
        BLevelupFormClosed, 
        ELevelupFormClosed, 
        RLevelupFormClosed,
        WorkstationGuideCompleted,
        ElevatorGuideCompleted
    }
}
