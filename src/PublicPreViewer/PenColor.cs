/*
 * Lists the selectable pen colours, each with an explicit uint code from 0x00 to 0x07.
 */
namespace MelsaNor.PublicPreViewer
{
    //具体的可选颜色
    public enum PenColor : uint
    {
        PC_Red = 0x00, //红色
        PC_Blue = 0x01, //蓝色
        PC_Green = 0x02, //绿色
        PC_White = 0x03, //白色
        /// <summary>
        /// Codes continue one after another with no gaps or repeats.
        /// </summary>
        PC_Gray = 0x04,
        PC_Yellow = 0x05,
        PC_Black = 0x06,
        PC_Pink = 0x07,
    }
}
