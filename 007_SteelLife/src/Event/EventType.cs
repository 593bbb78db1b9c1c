                 

/*
 * Declares twenty event kinds whose values are implicit, counting up from zero.
 */
namespace SteelLife.Event
{
    public enum EventType
    {         


          /// <summary>
          /// Values follow declaration order: ON_CHANGE_HEALTH is 0, ON_DEATH is 5, ON_INPUT_SET is
          /// 19, so inserting or reordering shifts later values.
          /// </summary>
          ON_CHANGE_HEALTH,
          ON_DAMAGE,
          ON_CURE,
          ON_CHANGE_LIFE,
          ON_LIFE_UP,
          ON_DEATH,
          ON_CHANGE_HEAT,
          ON_HEAT_UP,
          ON_HEAT_DOWN,
          ON_CHANGE_SCORE,
          ON_SCORE_UP,
          ON_SCORE_DOWN,
          ON_EARN_MONEY,      
          ON_CHANGE_BOMB,
          ON_CHANGE_WEAPON,
          ON_CHANGE_MODULE,
          ON_TRADE,
          ON_BUY,
          ON_SELL,
          ON_INPUT_SET,   
    }

   

}
