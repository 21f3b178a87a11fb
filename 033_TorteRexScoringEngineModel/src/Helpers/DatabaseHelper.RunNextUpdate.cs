/*
 * Moves the database schema forward by one step. It reads the stored version number through the
 * DataManager, then runs the single upgrade routine whose name starts at that number, and reports
 * whether that routine succeeded. Cases 1 through 326 each send version N to the routine named for
 * N to N plus one. Sixteen of those cases also pass the SoftwareEdition, and the rest pass only
 * the DataManager. Any number with no matching label counts as success and nothing runs. Every
 * exception, whether it comes from the version read or from a step, is caught and becomes false,
 * so the caller only ever sees true or false.
 */
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using System;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// Returns true in two cases that look the same to the caller: the chosen step returned
        /// true, or the stored number matched no label. Returns false when the step returned false
        /// or when anything inside the try threw. Only one step runs per call. A database at 50
        /// that must reach 53 therefore needs three calls, and each later call picks its step only
        /// from what GetSystemVersion reports at that moment. The softwareEdition parameter is read
        /// only by the cases that pass it on.
        /// </summary>
        public static bool RunNextUpdate(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            // The try covers the version read as well as the switch. A failure while loading the
            // version and a failure inside a step both reach the same catch and both end as false,
            // so no exception leaves this method.
            try
            {
                // The version is read once, before dispatch, and is never read again. This method
                // therefore does not check whether the chosen step changed the stored number. If
                // this call returns null, reading its Database member in the switch throws a
                // NullReferenceException, and the catch turns that into false.
                SystemVersion systemVersion = dataManager.GetSystemVersion();

                // Starts as false, so any path that left it untouched would report failure. Every
                // case in the switch assigns it before break, either from a step's bool result or,
                // in the default branch, with true.
                bool updateStatus = false;

                // Dispatch looks only at the Database member of the version record. Case labels in
                // a C# switch must be distinct constants, so each stored value selects at most one
                // step. Reordering the labels would not change which step a given value runs.
                switch (systemVersion.Database)
                {
                    // The lowest handled value. A stored version of 1 runs the 1-to-2 step. A
                    // stored 0, or any negative value, has no matching label and reaches default,
                    // which reports success without running anything.
                    case 1:
                        // Only the DataManager is passed. The bool this step returns goes into
                        // updateStatus and decides the method's result at the check after the
                        // switch: true leads to a true return, false to a false return.
                        updateStatus = UpgradeDatabaseVersion1ToVersion2(dataManager);
                        // C# does not let a non-empty case fall through into the next label, so
                        // every case ends in break. Removing one would stop the build; it would
                        // not chain two steps together in one call.
                        break;
                    // Throughout the switch, the first number in each routine name equals its case
                    // label, so a stored 2 runs the 2-to-3 step. This pairing is the only thing
                    // that links a stored value to the step named for it, so it has to be kept
                    // when labels or calls are edited.
                    case 2:
                        updateStatus = UpgradeDatabaseVersion2ToVersion3(dataManager);
                        break;
                    // Worked example: the stored version is 3, the 3-to-4 step returns true,
                    // updateStatus becomes true, the check after the switch does not return, and
                    // the method returns true. If the step had returned false, the same call would
                    // return false and no other step would run.
                    case 3:
                        updateStatus = UpgradeDatabaseVersion3ToVersion4(dataManager);
                        break;
                    // A step that throws instead of returning false gives the caller the same
                    // result. Control jumps straight to the catch, updateStatus is never read, and
                    // false is returned.
                    case 4:
                        updateStatus = UpgradeDatabaseVersion4ToVersion5(dataManager);
                        break;
                    case 5:
                        updateStatus = UpgradeDatabaseVersion5ToVersion6(dataManager);
                        break;
                    // Each step is an ordinary synchronous call that returns bool. The switch
                    // finishes only after that step returns or throws, and no other step starts
                    // during the same call.
                    case 6:
                        updateStatus = UpgradeDatabaseVersion6ToVersion7(dataManager);
                        break;
                    case 7:
                        updateStatus = UpgradeDatabaseVersion7ToVersion8(dataManager);
                        break;
                    case 8:
                        updateStatus = UpgradeDatabaseVersion8ToVersion9(dataManager);
                        break;
                    // Labels are matched by value, not tried one after another. A stored 9 goes
                    // straight to this label, and none of the steps for 1 through 8 run again in
                    // this call.
                    case 9:
                        updateStatus = UpgradeDatabaseVersion9ToVersion10(dataManager);
                        break;
                    case 10:
                        updateStatus = UpgradeDatabaseVersion10ToVersion11(dataManager);
                        break;
                    // Nothing in this method records which steps have already run. If
                    // GetSystemVersion reports 11 on two calls in a row, the 11-to-12 step is
                    // dispatched both times. Avoiding a repeat depends entirely on the stored
                    // number changing between calls.
                    case 11:
                        updateStatus = UpgradeDatabaseVersion11ToVersion12(dataManager);
                        break;
                    case 12:
                        updateStatus = UpgradeDatabaseVersion12ToVersion13(dataManager);
                        break;
                    case 13:
                        updateStatus = UpgradeDatabaseVersion13ToVersion14(dataManager);
                        break;
                    case 14:
                        updateStatus = UpgradeDatabaseVersion14ToVersion15(dataManager);
                        break;
                    // Every step receives the same DataManager instance that was used to read the
                    // version. This method does not replace, reset or dispose it, so any state
                    // that instance carries passes from the read into the step.
                    case 15:
                        updateStatus = UpgradeDatabaseVersion15ToVersion16(dataManager);
                        break;
                    case 16:
                        updateStatus = UpgradeDatabaseVersion16ToVersion17(dataManager);
                        break;
                    case 17:
                        updateStatus = UpgradeDatabaseVersion17ToVersion18(dataManager);
                        break;
                    case 18:
                        updateStatus = UpgradeDatabaseVersion18ToVersion19(dataManager);
                        break;
                    case 19:
                        updateStatus = UpgradeDatabaseVersion19ToVersion20(dataManager);
                        break;
                    // Trace across calls: the stored value is 20, the 20-to-21 step returns true,
                    // and this call returns true. On the next call GetSystemVersion again decides
                    // the label, so the 21-to-22 step runs only if the stored value now reads 21.
                    case 20:
                        updateStatus = UpgradeDatabaseVersion20ToVersion21(dataManager);
                        break;
                    case 21:
                        updateStatus = UpgradeDatabaseVersion21ToVersion22(dataManager);
                        break;
                    case 22:
                        updateStatus = UpgradeDatabaseVersion22ToVersion23(dataManager);
                        break;
                    case 23:
                        updateStatus = UpgradeDatabaseVersion23ToVersion24(dataManager);
                        break;
                    case 24:
                        updateStatus = UpgradeDatabaseVersion24ToVersion25(dataManager);
                        break;
                    case 25:
                        updateStatus = UpgradeDatabaseVersion25ToVersion26(dataManager);
                        break;
                    case 26:
                        updateStatus = UpgradeDatabaseVersion26ToVersion27(dataManager);
                        break;
                    case 27:
                        updateStatus = UpgradeDatabaseVersion27ToVersion28(dataManager);
                        break;
                    // This part of the static partial class declares no fields, so this method
                    // carries nothing from one call to the next. Its inputs are its two parameters
                    // and the value returned by GetSystemVersion.
                    case 28:
                        updateStatus = UpgradeDatabaseVersion28ToVersion29(dataManager);
                        break;
                    case 29:
                        updateStatus = UpgradeDatabaseVersion29ToVersion30(dataManager);
                        break;
                    case 30:
                        updateStatus = UpgradeDatabaseVersion30ToVersion31(dataManager);
                        break;
                    case 31:
                        updateStatus = UpgradeDatabaseVersion31ToVersion32(dataManager);
                        break;
                    case 32:
                        updateStatus = UpgradeDatabaseVersion32ToVersion33(dataManager);
                        break;
                    case 33:
                        updateStatus = UpgradeDatabaseVersion33ToVersion34(dataManager);
                        break;
                    case 34:
                        updateStatus = UpgradeDatabaseVersion34ToVersion35(dataManager);
                        break;
                    case 35:
                        updateStatus = UpgradeDatabaseVersion35ToVersion36(dataManager);
                        break;
                    case 36:
                        updateStatus = UpgradeDatabaseVersion36ToVersion37(dataManager);
                        break;
                    case 37:
                        updateStatus = UpgradeDatabaseVersion37ToVersion38(dataManager);
                        break;
                    case 38:
                        updateStatus = UpgradeDatabaseVersion38ToVersion39(dataManager);
                        break;
                    case 39:
                        updateStatus = UpgradeDatabaseVersion39ToVersion40(dataManager);
                        break;
                    case 40:
                        updateStatus = UpgradeDatabaseVersion40ToVersion41(dataManager);
                        break;
                    case 41:
                        updateStatus = UpgradeDatabaseVersion41ToVersion42(dataManager);
                        break;
                    case 42:
                        updateStatus = UpgradeDatabaseVersion42ToVersion43(dataManager);
                        break;
                    // A step's true is taken as it stands. The method returns true without
                    // rereading the stored number, so a step that returns true but leaves the
                    // number at 43 leads to this same label again on the next call.
                    case 43:
                        updateStatus = UpgradeDatabaseVersion43ToVersion44(dataManager);
                        break;
                    case 44:
                        updateStatus = UpgradeDatabaseVersion44ToVersion45(dataManager);
                        break;
                    case 45:
                        updateStatus = UpgradeDatabaseVersion45ToVersion46(dataManager);
                        break;
                    case 46:
                        updateStatus = UpgradeDatabaseVersion46ToVersion47(dataManager);
                        break;
                    case 47:
                        updateStatus = UpgradeDatabaseVersion47ToVersion48(dataManager);
                        break;
                    case 48:
                        updateStatus = UpgradeDatabaseVersion48ToVersion49(dataManager);
                        break;
                    case 49:
                        updateStatus = UpgradeDatabaseVersion49ToVersion50(dataManager);
                        break;
                    case 50:
                        updateStatus = UpgradeDatabaseVersion50ToVersion51(dataManager);
                        break;
                    case 51:
                        updateStatus = UpgradeDatabaseVersion51ToVersion52(dataManager);
                        break;
                    case 52:
                        updateStatus = UpgradeDatabaseVersion52ToVersion53(dataManager);
                        break;
                    case 53:
                        updateStatus = UpgradeDatabaseVersion53ToVersion54(dataManager);
                        break;
                    // The first label whose step also receives the SoftwareEdition; cases 1
                    // through 53 pass the DataManager alone. The arguments each call supplies must
                    // match that step's declared parameters, so changing a step's signature means
                    // changing its call here as well, or the build fails.
                    case 54:
                        // The edition is passed on exactly as the caller supplied it. This method
                        // does not inspect it and does not choose a different step by edition, so
                        // any difference between editions happens inside the step.
                        updateStatus = UpgradeDatabaseVersion54ToVersion55(dataManager, softwareEdition);
                        break;
                    // Only the DataManager again, even though the steps at 54 and 56 on either
                    // side take the edition. The argument list follows each step's own signature,
                    // not a pattern shared with its neighbours.
                    case 55:
                        updateStatus = UpgradeDatabaseVersion55ToVersion56(dataManager);
                        break;
                    // The second step that takes the edition. A database moving from 54 to 57
                    // takes three calls and passes the edition on the first and third of them.
                    case 56:
                        updateStatus = UpgradeDatabaseVersion56ToVersion57(dataManager, softwareEdition);
                        break;
                    case 57:
                        updateStatus = UpgradeDatabaseVersion57ToVersion58(dataManager);
                        break;
                    case 58:
                        updateStatus = UpgradeDatabaseVersion58ToVersion59(dataManager);
                        break;
                    case 59:
                        updateStatus = UpgradeDatabaseVersion59ToVersion60(dataManager);
                        break;
                    case 60:
                        updateStatus = UpgradeDatabaseVersion60ToVersion61(dataManager);
                        break;
                    case 61:
                        updateStatus = UpgradeDatabaseVersion61ToVersion62(dataManager);
                        break;
                    case 62:
                        updateStatus = UpgradeDatabaseVersion62ToVersion63(dataManager);
                        break;
                    case 63:
                        updateStatus = UpgradeDatabaseVersion63ToVersion64(dataManager);
                        break;
                    case 64:
                        updateStatus = UpgradeDatabaseVersion64ToVersion65(dataManager);
                        break;
                    case 65:
                        updateStatus = UpgradeDatabaseVersion65ToVersion66(dataManager);
                        break;
                    case 66:
                        updateStatus = UpgradeDatabaseVersion66ToVersion67(dataManager);
                        break;
                    case 67:
                        updateStatus = UpgradeDatabaseVersion67ToVersion68(dataManager);
                        break;
                    case 68:
                        updateStatus = UpgradeDatabaseVersion68ToVersion69(dataManager);
                        break;
                    case 69:
                        updateStatus = UpgradeDatabaseVersion69ToVersion70(dataManager);
                        break;
                    case 70:
                        updateStatus = UpgradeDatabaseVersion70ToVersion71(dataManager);
                        break;
                    case 71:
                        updateStatus = UpgradeDatabaseVersion71ToVersion72(dataManager);
                        break;
                    case 72:
                        updateStatus = UpgradeDatabaseVersion72ToVersion73(dataManager);
                        break;
                    case 73:
                        updateStatus = UpgradeDatabaseVersion73ToVersion74(dataManager);
                        break;
                    case 74:
                        updateStatus = UpgradeDatabaseVersion74ToVersion75(dataManager);
                        break;
                    case 75:
                        updateStatus = UpgradeDatabaseVersion75ToVersion76(dataManager);
                        break;
                    case 76:
                        updateStatus = UpgradeDatabaseVersion76ToVersion77(dataManager);
                        break;
                    case 77:
                        updateStatus = UpgradeDatabaseVersion77ToVersion78(dataManager);
                        break;
                    case 78:
                        updateStatus = UpgradeDatabaseVersion78ToVersion79(dataManager);
                        break;
                    case 79:
                        updateStatus = UpgradeDatabaseVersion79ToVersion80(dataManager);
                        break;
                    case 80:
                        updateStatus = UpgradeDatabaseVersion80ToVersion81(dataManager);
                        break;
                    case 81:
                        updateStatus = UpgradeDatabaseVersion81ToVersion82(dataManager);
                        break;
                    // The next step that takes the edition. The 25 labels from 57 through 81 pass
                    // only the DataManager.
                    case 82:
                        updateStatus = UpgradeDatabaseVersion82ToVersion83(dataManager, softwareEdition);
                        break;
                    case 83:
                        updateStatus = UpgradeDatabaseVersion83ToVersion84(dataManager);
                        break;
                    case 84:
                        updateStatus = UpgradeDatabaseVersion84ToVersion85(dataManager);
                        break;
                    case 85:
                        updateStatus = UpgradeDatabaseVersion85ToVersion86(dataManager);
                        break;
                    case 86:
                        updateStatus = UpgradeDatabaseVersion86ToVersion87(dataManager);
                        break;
                    case 87:
                        updateStatus = UpgradeDatabaseVersion87ToVersion88(dataManager);
                        break;
                    case 88:
                        updateStatus = UpgradeDatabaseVersion88ToVersion89(dataManager);
                        break;
                    case 89:
                        updateStatus = UpgradeDatabaseVersion89ToVersion90(dataManager);
                        break;
                    case 90:
                        updateStatus = UpgradeDatabaseVersion90ToVersion91(dataManager);
                        break;
                    case 91:
                        updateStatus = UpgradeDatabaseVersion91ToVersion92(dataManager);
                        break;
                    case 92:
                        updateStatus = UpgradeDatabaseVersion92ToVersion93(dataManager);
                        break;
                    case 93:
                        updateStatus = UpgradeDatabaseVersion93ToVersion94(dataManager);
                        break;
                    case 94:
                        updateStatus = UpgradeDatabaseVersion94ToVersion95(dataManager);
                        break;
                    case 95:
                        updateStatus = UpgradeDatabaseVersion95ToVersion96(dataManager);
                        break;
                    case 96:
                        updateStatus = UpgradeDatabaseVersion96ToVersion97(dataManager);
                        break;
                    case 97:
                        updateStatus = UpgradeDatabaseVersion97ToVersion98(dataManager);
                        break;
                    // The edition is passed again, after the 15 labels from 83 through 97 that do
                    // not take it.
                    case 98:
                        updateStatus = UpgradeDatabaseVersion98ToVersion99(dataManager, softwareEdition);
                        break;
                    case 99:
                        updateStatus = UpgradeDatabaseVersion99ToVersion100(dataManager);
                        break;
                    // Three-digit values need no special handling. A stored 100 matches this label
                    // like any other constant and runs the 100-to-101 step.
                    case 100:
                        updateStatus = UpgradeDatabaseVersion100ToVersion101(dataManager);
                        break;
                    case 101:
                        updateStatus = UpgradeDatabaseVersion101ToVersion102(dataManager);
                        break;
                    case 102:
                        updateStatus = UpgradeDatabaseVersion102ToVersion103(dataManager);
                        break;
                    case 103:
                        updateStatus = UpgradeDatabaseVersion103ToVersion104(dataManager);
                        break;
                    case 104:
                        updateStatus = UpgradeDatabaseVersion104ToVersion105(dataManager);
                        break;
                    case 105:
                        updateStatus = UpgradeDatabaseVersion105ToVersion106(dataManager);
                        break;
                    case 106:
                        updateStatus = UpgradeDatabaseVersion106ToVersion107(dataManager);
                        break;
                    case 107:
                        updateStatus = UpgradeDatabaseVersion107ToVersion108(dataManager);
                        break;
                    // Takes the edition; the previous step that did so is at 98, and labels 99
                    // through 107 pass only the DataManager.
                    case 108:
                        updateStatus = UpgradeDatabaseVersion108ToVersion109(dataManager, softwareEdition);
                        break;
                    case 109:
                        updateStatus = UpgradeDatabaseVersion109ToVersion110(dataManager);
                        break;
                    case 110:
                        updateStatus = UpgradeDatabaseVersion110ToVersion111(dataManager);
                        break;
                    case 111:
                        updateStatus = UpgradeDatabaseVersion111ToVersion112(dataManager);
                        break;
                    case 112:
                        updateStatus = UpgradeDatabaseVersion112ToVersion113(dataManager);
                        break;
                    case 113:
                        updateStatus = UpgradeDatabaseVersion113ToVersion114(dataManager);
                        break;
                    case 114:
                        updateStatus = UpgradeDatabaseVersion114ToVersion115(dataManager);
                        break;
                    case 115:
                        updateStatus = UpgradeDatabaseVersion115ToVersion116(dataManager);
                        break;
                    case 116:
                        updateStatus = UpgradeDatabaseVersion116ToVersion117(dataManager);
                        break;
                    case 117:
                        updateStatus = UpgradeDatabaseVersion117ToVersion118(dataManager);
                        break;
                    case 118:
                        updateStatus = UpgradeDatabaseVersion118ToVersion119(dataManager);
                        break;
                    case 119:
                        updateStatus = UpgradeDatabaseVersion119ToVersion120(dataManager);
                        break;
                    case 120:
                        updateStatus = UpgradeDatabaseVersion120ToVersion121(dataManager);
                        break;
                    case 121:
                        updateStatus = UpgradeDatabaseVersion121ToVersion122(dataManager);
                        break;
                    case 122:
                        updateStatus = UpgradeDatabaseVersion122ToVersion123(dataManager, softwareEdition);
                        break;
                    case 123:
                        updateStatus = UpgradeDatabaseVersion123ToVersion124(dataManager);
                        break;
                    case 124:
                        updateStatus = UpgradeDatabaseVersion124ToVersion125(dataManager);
                        break;
                    case 125:
                        updateStatus = UpgradeDatabaseVersion125ToVersion126(dataManager);
                        break;
                    case 126:
                        updateStatus = UpgradeDatabaseVersion126ToVersion127(dataManager);
                        break;
                    case 127:
                        updateStatus = UpgradeDatabaseVersion127ToVersion128(dataManager);
                        break;
                    // The steps at 122, 128 and 134 all take the edition and sit six labels apart.
                    // A database climbing from 121 to 135 makes fourteen calls and passes the
                    // edition on three of them.
                    case 128:
                        updateStatus = UpgradeDatabaseVersion128ToVersion129(dataManager, softwareEdition);
                        break;
                    case 129:
                        updateStatus = UpgradeDatabaseVersion129ToVersion130(dataManager);
                        break;
                    case 130:
                        updateStatus = UpgradeDatabaseVersion130ToVersion131(dataManager);
                        break;
                    case 131:
                        updateStatus = UpgradeDatabaseVersion131ToVersion132(dataManager);
                        break;
                    case 132:
                        updateStatus = UpgradeDatabaseVersion132ToVersion133(dataManager);
                        break;
                    case 133:
                        updateStatus = UpgradeDatabaseVersion133ToVersion134(dataManager);
                        break;
                    case 134:
                        updateStatus = UpgradeDatabaseVersion134ToVersion135(dataManager, softwareEdition);
                        break;
                    case 135:
                        updateStatus = UpgradeDatabaseVersion135ToVersion136(dataManager);
                        break;
                    case 136:
                        updateStatus = UpgradeDatabaseVersion136ToVersion137(dataManager);
                        break;
                    case 137:
                        updateStatus = UpgradeDatabaseVersion137ToVersion138(dataManager);
                        break;
                    case 138:
                        updateStatus = UpgradeDatabaseVersion138ToVersion139(dataManager);
                        break;
                    case 139:
                        updateStatus = UpgradeDatabaseVersion139ToVersion140(dataManager);
                        break;
                    case 140:
                        updateStatus = UpgradeDatabaseVersion140ToVersion141(dataManager);
                        break;
                    case 141:
                        updateStatus = UpgradeDatabaseVersion141ToVersion142(dataManager);
                        break;
                    case 142:
                        updateStatus = UpgradeDatabaseVersion142ToVersion143(dataManager);
                        break;
                    case 143:
                        updateStatus = UpgradeDatabaseVersion143ToVersion144(dataManager);
                        break;
                    case 144:
                        updateStatus = UpgradeDatabaseVersion144ToVersion145(dataManager);
                        break;
                    case 145:
                        updateStatus = UpgradeDatabaseVersion145ToVersion146(dataManager);
                        break;
                    case 146:
                        updateStatus = UpgradeDatabaseVersion146ToVersion147(dataManager);
                        break;
                    case 147:
                        updateStatus = UpgradeDatabaseVersion147ToVersion148(dataManager);
                        break;
                    case 148:
                        updateStatus = UpgradeDatabaseVersion148ToVersion149(dataManager);
                        break;
                    case 149:
                        updateStatus = UpgradeDatabaseVersion149ToVersion150(dataManager);
                        break;
                    case 150:
                        updateStatus = UpgradeDatabaseVersion150ToVersion151(dataManager);
                        break;
                    case 151:
                        updateStatus = UpgradeDatabaseVersion151ToVersion152(dataManager);
                        break;
                    case 152:
                        updateStatus = UpgradeDatabaseVersion152ToVersion153(dataManager);
                        break;
                    // Takes the edition. Others follow at 156 and 160 within the next eight
                    // labels, while 135 through 152 pass only the DataManager.
                    case 153:
                        updateStatus = UpgradeDatabaseVersion153ToVersion154(dataManager, softwareEdition);
                        break;
                    case 154:
                        updateStatus = UpgradeDatabaseVersion154ToVersion155(dataManager);
                        break;
                    case 155:
                        updateStatus = UpgradeDatabaseVersion155ToVersion156(dataManager);
                        break;
                    case 156:
                        updateStatus = UpgradeDatabaseVersion156ToVersion157(dataManager, softwareEdition);
                        break;
                    case 157:
                        updateStatus = UpgradeDatabaseVersion157ToVersion158(dataManager);
                        break;
                    case 158:
                        updateStatus = UpgradeDatabaseVersion158ToVersion159(dataManager);
                        break;
                    case 159:
                        updateStatus = UpgradeDatabaseVersion159ToVersion160(dataManager);
                        break;
                    case 160:
                        updateStatus = UpgradeDatabaseVersion160ToVersion161(dataManager, softwareEdition);
                        break;
                    case 161:
                        updateStatus = UpgradeDatabaseVersion161ToVersion162(dataManager);
                        break;
                    case 162:
                        updateStatus = UpgradeDatabaseVersion162ToVersion163(dataManager);
                        break;
                    case 163:
                        updateStatus = UpgradeDatabaseVersion163ToVersion164(dataManager);
                        break;
                    case 164:
                        updateStatus = UpgradeDatabaseVersion164ToVersion165(dataManager);
                        break;
                    case 165:
                        updateStatus = UpgradeDatabaseVersion165ToVersion166(dataManager);
                        break;
                    case 166:
                        updateStatus = UpgradeDatabaseVersion166ToVersion167(dataManager);
                        break;
                    case 167:
                        updateStatus = UpgradeDatabaseVersion167ToVersion168(dataManager);
                        break;
                    case 168:
                        updateStatus = UpgradeDatabaseVersion168ToVersion169(dataManager);
                        break;
                    case 169:
                        updateStatus = UpgradeDatabaseVersion169ToVersion170(dataManager);
                        break;
                    case 170:
                        updateStatus = UpgradeDatabaseVersion170ToVersion171(dataManager);
                        break;
                    case 171:
                        updateStatus = UpgradeDatabaseVersion171ToVersion172(dataManager);
                        break;
                    case 172:
                        updateStatus = UpgradeDatabaseVersion172ToVersion173(dataManager);
                        break;
                    case 173:
                        updateStatus = UpgradeDatabaseVersion173ToVersion174(dataManager);
                        break;
                    case 174:
                        updateStatus = UpgradeDatabaseVersion174ToVersion175(dataManager);
                        break;
                    case 175:
                        updateStatus = UpgradeDatabaseVersion175ToVersion176(dataManager);
                        break;
                    case 176:
                        updateStatus = UpgradeDatabaseVersion176ToVersion177(dataManager);
                        break;
                    // Takes the edition, after the sixteen labels from 161 through 176 that pass
                    // only the DataManager.
                    case 177:
                        updateStatus = UpgradeDatabaseVersion177ToVersion178(dataManager, softwareEdition);
                        break;
                    case 178:
                        updateStatus = UpgradeDatabaseVersion178ToVersion179(dataManager);
                        break;
                    case 179:
                        updateStatus = UpgradeDatabaseVersion179ToVersion180(dataManager);
                        break;
                    case 180:
                        updateStatus = UpgradeDatabaseVersion180ToVersion181(dataManager);
                        break;
                    case 181:
                        updateStatus = UpgradeDatabaseVersion181ToVersion182(dataManager);
                        break;
                    case 182:
                        updateStatus = UpgradeDatabaseVersion182ToVersion183(dataManager);
                        break;
                    case 183:
                        updateStatus = UpgradeDatabaseVersion183ToVersion184(dataManager);
                        break;
                    case 184:
                        updateStatus = UpgradeDatabaseVersion184ToVersion185(dataManager);
                        break;
                    case 185:
                        updateStatus = UpgradeDatabaseVersion185ToVersion186(dataManager);
                        break;
                    case 186:
                        updateStatus = UpgradeDatabaseVersion186ToVersion187(dataManager);
                        break;
                    case 187:
                        updateStatus = UpgradeDatabaseVersion187ToVersion188(dataManager);
                        break;
                    case 188:
                        updateStatus = UpgradeDatabaseVersion188ToVersion189(dataManager);
                        break;
                    case 189:
                        updateStatus = UpgradeDatabaseVersion189ToVersion190(dataManager);
                        break;
                    case 190:
                        updateStatus = UpgradeDatabaseVersion190ToVersion191(dataManager);
                        break;
                    case 191:
                        updateStatus = UpgradeDatabaseVersion191ToVersion192(dataManager);
                        break;
                    case 192:
                        updateStatus = UpgradeDatabaseVersion192ToVersion193(dataManager);
                        break;
                    case 193:
                        updateStatus = UpgradeDatabaseVersion193ToVersion194(dataManager);
                        break;
                    case 194:
                        updateStatus = UpgradeDatabaseVersion194ToVersion195(dataManager);
                        break;
                    case 195:
                        updateStatus = UpgradeDatabaseVersion195ToVersion196(dataManager);
                        break;
                    case 196:
                        updateStatus = UpgradeDatabaseVersion196ToVersion197(dataManager);
                        break;
                    case 197:
                        updateStatus = UpgradeDatabaseVersion197ToVersion198(dataManager);
                        break;
                    case 198:
                        updateStatus = UpgradeDatabaseVersion198ToVersion199(dataManager);
                        break;
                    case 199:
                        updateStatus = UpgradeDatabaseVersion199ToVersion200(dataManager);
                        break;
                    // Worked range: moving a stored 150 to 200 means fifty successful dispatches,
                    // one per call. Any false or exception on the way stops that call with false
                    // and leaves the next call to start from whatever number is stored then.
                    case 200:
                        updateStatus = UpgradeDatabaseVersion200ToVersion201(dataManager);
                        break;
                    case 201:
                        updateStatus = UpgradeDatabaseVersion201ToVersion202(dataManager);
                        break;
                    case 202:
                        updateStatus = UpgradeDatabaseVersion202ToVersion203(dataManager);
                        break;
                    case 203:
                        updateStatus = UpgradeDatabaseVersion203ToVersion204(dataManager);
                        break;
                    case 204:
                        updateStatus = UpgradeDatabaseVersion204ToVersion205(dataManager);
                        break;
                    case 205:
                        updateStatus = UpgradeDatabaseVersion205ToVersion206(dataManager);
                        break;
                    case 206:
                        updateStatus = UpgradeDatabaseVersion206ToVersion207(dataManager);
                        break;
                    case 207:
                        updateStatus = UpgradeDatabaseVersion207ToVersion208(dataManager);
                        break;
                    case 208:
                        updateStatus = UpgradeDatabaseVersion208ToVersion209(dataManager);
                        break;
                    case 209:
                        updateStatus = UpgradeDatabaseVersion209ToVersion210(dataManager);
                        break;
                    case 210:
                        updateStatus = UpgradeDatabaseVersion210ToVersion211(dataManager);
                        break;
                    case 211:
                        updateStatus = UpgradeDatabaseVersion211ToVersion212(dataManager);
                        break;
                    case 212:
                        updateStatus = UpgradeDatabaseVersion212ToVersion213(dataManager);
                        break;
                    case 213:
                        updateStatus = UpgradeDatabaseVersion213ToVersion214(dataManager);
                        break;
                    case 214:
                        updateStatus = UpgradeDatabaseVersion214ToVersion215(dataManager);
                        break;
                    case 215:
                        updateStatus = UpgradeDatabaseVersion215ToVersion216(dataManager);
                        break;
                    case 216:
                        updateStatus = UpgradeDatabaseVersion216ToVersion217(dataManager);
                        break;
                    case 217:
                        updateStatus = UpgradeDatabaseVersion217ToVersion218(dataManager);
                        break;
                    case 218:
                        updateStatus = UpgradeDatabaseVersion218ToVersion219(dataManager);
                        break;
                    case 219:
                        updateStatus = UpgradeDatabaseVersion219ToVersion220(dataManager);
                        break;
                    case 220:
                        updateStatus = UpgradeDatabaseVersion220ToVersion221(dataManager);
                        break;
                    case 221:
                        updateStatus = UpgradeDatabaseVersion221ToVersion222(dataManager);
                        break;
                    case 222:
                        updateStatus = UpgradeDatabaseVersion222ToVersion223(dataManager);
                        break;
                    case 223:
                        updateStatus = UpgradeDatabaseVersion223ToVersion224(dataManager);
                        break;
                    case 224:
                        updateStatus = UpgradeDatabaseVersion224ToVersion225(dataManager);
                        break;
                    case 225:
                        updateStatus = UpgradeDatabaseVersion225ToVersion226(dataManager);
                        break;
                    case 226:
                        updateStatus = UpgradeDatabaseVersion226ToVersion227(dataManager);
                        break;
                    case 227:
                        updateStatus = UpgradeDatabaseVersion227ToVersion228(dataManager);
                        break;
                    case 228:
                        updateStatus = UpgradeDatabaseVersion228ToVersion229(dataManager);
                        break;
                    case 229:
                        updateStatus = UpgradeDatabaseVersion229ToVersion230(dataManager);
                        break;
                    case 230:
                        updateStatus = UpgradeDatabaseVersion230ToVersion231(dataManager);
                        break;
                    case 231:
                        updateStatus = UpgradeDatabaseVersion231ToVersion232(dataManager);
                        break;
                    case 232:
                        updateStatus = UpgradeDatabaseVersion232ToVersion233(dataManager);
                        break;
                    case 233:
                        updateStatus = UpgradeDatabaseVersion233ToVersion234(dataManager);
                        break;
                    case 234:
                        updateStatus = UpgradeDatabaseVersion234ToVersion235(dataManager);
                        break;
                    case 235:
                        updateStatus = UpgradeDatabaseVersion235ToVersion236(dataManager);
                        break;
                    case 236:
                        updateStatus = UpgradeDatabaseVersion236ToVersion237(dataManager);
                        break;
                    case 237:
                        updateStatus = UpgradeDatabaseVersion237ToVersion238(dataManager);
                        break;
                    case 238:
                        updateStatus = UpgradeDatabaseVersion238ToVersion239(dataManager);
                        break;
                    case 239:
                        updateStatus = UpgradeDatabaseVersion239ToVersion240(dataManager);
                        break;
                    case 240:
                        updateStatus = UpgradeDatabaseVersion240ToVersion241(dataManager);
                        break;
                    case 241:
                        updateStatus = UpgradeDatabaseVersion241ToVersion242(dataManager);
                        break;
                    case 242:
                        updateStatus = UpgradeDatabaseVersion242ToVersion243(dataManager);
                        break;
                    // Takes the edition, the first step to do so since 177. The 65 labels from 178
                    // through 242 pass only the DataManager.
                    case 243:
                        updateStatus = UpgradeDatabaseVersion243ToVersion244(dataManager, softwareEdition);
                        break;
                    case 244:
                        updateStatus = UpgradeDatabaseVersion244ToVersion245(dataManager);
                        break;
                    case 245:
                        updateStatus = UpgradeDatabaseVersion245ToVersion246(dataManager);
                        break;
                    case 246:
                        updateStatus = UpgradeDatabaseVersion246ToVersion247(dataManager);
                        break;
                    case 247:
                        updateStatus = UpgradeDatabaseVersion247ToVersion248(dataManager);
                        break;
                    case 248:
                        updateStatus = UpgradeDatabaseVersion248ToVersion249(dataManager);
                        break;
                    case 249:
                        updateStatus = UpgradeDatabaseVersion249ToVersion250(dataManager);
                        break;
                    case 250:
                        updateStatus = UpgradeDatabaseVersion250ToVersion251(dataManager);
                        break;
                    case 251:
                        updateStatus = UpgradeDatabaseVersion251ToVersion252(dataManager);
                        break;
                    case 252:
                        updateStatus = UpgradeDatabaseVersion252ToVersion253(dataManager);
                        break;
                    case 253:
                        updateStatus = UpgradeDatabaseVersion253ToVersion254(dataManager);
                        break;
                    case 254:
                        updateStatus = UpgradeDatabaseVersion254ToVersion255(dataManager);
                        break;
                    case 255:
                        updateStatus = UpgradeDatabaseVersion255ToVersion256(dataManager);
                        break;
                    case 256:
                        updateStatus = UpgradeDatabaseVersion256ToVersion257(dataManager);
                        break;
                    case 257:
                        updateStatus = UpgradeDatabaseVersion257ToVersion258(dataManager);
                        break;
                    // The steps at 258 and 260 both take the edition, with 259 between them taking
                    // only the DataManager.
                    case 258:
                        updateStatus = UpgradeDatabaseVersion258ToVersion259(dataManager, softwareEdition);
                        break;
                    case 259:
                        updateStatus = UpgradeDatabaseVersion259ToVersion260(dataManager);
                        break;
                    case 260:
                        updateStatus = UpgradeDatabaseVersion260ToVersion261(dataManager, softwareEdition);
                        break;
                    case 261:
                        updateStatus = UpgradeDatabaseVersion261ToVersion262(dataManager);
                        break;
                    case 262:
                        updateStatus = UpgradeDatabaseVersion262ToVersion263(dataManager);
                        break;
                    case 263:
                        updateStatus = UpgradeDatabaseVersion263ToVersion264(dataManager);
                        break;
                    case 264:
                        updateStatus = UpgradeDatabaseVersion264ToVersion265(dataManager);
                        break;
                    case 265:
                        updateStatus = UpgradeDatabaseVersion265ToVersion266(dataManager);
                        break;
                    case 266:
                        updateStatus = UpgradeDatabaseVersion266ToVersion267(dataManager);
                        break;
                    case 267:
                        updateStatus = UpgradeDatabaseVersion267ToVersion268(dataManager);
                        break;
                    case 268:
                        updateStatus = UpgradeDatabaseVersion268ToVersion269(dataManager);
                        break;
                    case 269:
                        updateStatus = UpgradeDatabaseVersion269ToVersion270(dataManager);
                        break;
                    case 270:
                        updateStatus = UpgradeDatabaseVersion270ToVersion271(dataManager);
                        break;
                    case 271:
                        updateStatus = UpgradeDatabaseVersion271ToVersion272(dataManager);
                        break;
                    case 272:
                        updateStatus = UpgradeDatabaseVersion272ToVersion273(dataManager);
                        break;
                    // The last label whose step takes the edition. Every label from 274 through
                    // 326 passes only the DataManager, for sixteen edition-taking steps in the
                    // whole switch.
                    case 273:
                        updateStatus = UpgradeDatabaseVersion273ToVersion274(dataManager, softwareEdition);
                        break;
                    case 274:
                        updateStatus = UpgradeDatabaseVersion274ToVersion275(dataManager);
                        break;
                    case 275:
                        updateStatus = UpgradeDatabaseVersion275ToVersion276(dataManager);
                        break;
                    case 276:
                        updateStatus = UpgradeDatabaseVersion276ToVersion277(dataManager);
                        break;
                    case 277:
                        updateStatus = UpgradeDatabaseVersion277ToVersion278(dataManager);
                        break;
                    case 278:
                        updateStatus = UpgradeDatabaseVersion278ToVersion279(dataManager);
                        break;
                    case 279:
                        updateStatus = UpgradeDatabaseVersion279ToVersion280(dataManager);
                        break;
                    case 280:
                        updateStatus = UpgradeDatabaseVersion280ToVersion281(dataManager);
                        break;
                    case 281:
                        updateStatus = UpgradeDatabaseVersion281ToVersion282(dataManager);
                        break;
                    case 282:
                        updateStatus = UpgradeDatabaseVersion282ToVersion283(dataManager);
                        break;
                    case 283:
                        updateStatus = UpgradeDatabaseVersion283ToVersion284(dataManager);
                        break;
                    case 284:
                        updateStatus = UpgradeDatabaseVersion284ToVersion285(dataManager);
                        break;
                    case 285:
                        updateStatus = UpgradeDatabaseVersion285ToVersion286(dataManager);
                        break;
                    case 286:
                        updateStatus = UpgradeDatabaseVersion286ToVersion287(dataManager);
                        break;
                    case 287:
                        updateStatus = UpgradeDatabaseVersion287ToVersion288(dataManager);
                        break;
                    case 288:
                        updateStatus = UpgradeDatabaseVersion288ToVersion289(dataManager);
                        break;
                    case 289:
                        updateStatus = UpgradeDatabaseVersion289ToVersion290(dataManager);
                        break;
                    case 290:
                        updateStatus = UpgradeDatabaseVersion290ToVersion291(dataManager);
                        break;
                    case 291:
                        updateStatus = UpgradeDatabaseVersion291ToVersion292(dataManager);
                        break;
                    case 292:
                        updateStatus = UpgradeDatabaseVersion292ToVersion293(dataManager);
                        break;
                    case 293:
                        updateStatus = UpgradeDatabaseVersion293ToVersion294(dataManager);
                        break;
                    case 294:
                        updateStatus = UpgradeDatabaseVersion294ToVersion295(dataManager);
                        break;
                    case 295:
                        updateStatus = UpgradeDatabaseVersion295ToVersion296(dataManager);
                        break;
                    case 296:
                        updateStatus = UpgradeDatabaseVersion296ToVersion297(dataManager);
                        break;
                    case 297:
                        updateStatus = UpgradeDatabaseVersion297ToVersion298(dataManager);
                        break;
                    case 298:
                        updateStatus = UpgradeDatabaseVersion298ToVersion299(dataManager);
                        break;
                    case 299:
                        updateStatus = UpgradeDatabaseVersion299ToVersion300(dataManager);
                        break;
                    case 300:
                        updateStatus = UpgradeDatabaseVersion300ToVersion301(dataManager);
                        break;
                    case 301:
                        updateStatus = UpgradeDatabaseVersion301ToVersion302(dataManager);
                        break;
                    case 302:
                        updateStatus = UpgradeDatabaseVersion302ToVersion303(dataManager);
                        break;
                    case 303:
                        updateStatus = UpgradeDatabaseVersion303ToVersion304(dataManager);
                        break;
                    case 304:
                        updateStatus = UpgradeDatabaseVersion304ToVersion305(dataManager);
                        break;
                    case 305:
                        updateStatus = UpgradeDatabaseVersion305ToVersion306(dataManager);
                        break;
                    case 306:
                        updateStatus = UpgradeDatabaseVersion306ToVersion307(dataManager);
                        break;
                    case 307:
                        updateStatus = UpgradeDatabaseVersion307ToVersion308(dataManager);
                        break;
                    case 308:
                        updateStatus = UpgradeDatabaseVersion308ToVersion309(dataManager);
                        break;
                    case 309:
                        updateStatus = UpgradeDatabaseVersion309ToVersion310(dataManager);
                        break;
                    case 310:
                        updateStatus = UpgradeDatabaseVersion310ToVersion311(dataManager);
                        break;
                    // If a step throws partway through its work, this method returns false and
                    // performs no undo of its own. Whatever the step already changed stays as the
                    // step left it.
                    case 311:
                        updateStatus = UpgradeDatabaseVersion311ToVersion312(dataManager);
                        break;
                    case 312:
                        updateStatus = UpgradeDatabaseVersion312ToVersion313(dataManager);
                        break;
                    case 313:
                        updateStatus = UpgradeDatabaseVersion313ToVersion314(dataManager);
                        break;
                    case 314:
                        updateStatus = UpgradeDatabaseVersion314ToVersion315(dataManager);
                        break;
                    case 315:
                        updateStatus = UpgradeDatabaseVersion315ToVersion316(dataManager);
                        break;
                    case 316:
                        updateStatus = UpgradeDatabaseVersion316ToVersion317(dataManager);
                        break;
                    case 317:
                        updateStatus = UpgradeDatabaseVersion317ToVersion318(dataManager);
                        break;
                    case 318:
                        updateStatus = UpgradeDatabaseVersion318ToVersion319(dataManager);
                        break;
                    case 319:
                        updateStatus = UpgradeDatabaseVersion319ToVersion320(dataManager);
                        break;
                    case 320:
                        updateStatus = UpgradeDatabaseVersion320ToVersion321(dataManager);
                        break;
                    case 321:
                        updateStatus = UpgradeDatabaseVersion321ToVersion322(dataManager);
                        break;
                    case 322:
                        updateStatus = UpgradeDatabaseVersion322ToVersion323(dataManager);
                        break;
                    case 323:
                        updateStatus = UpgradeDatabaseVersion323ToVersion324(dataManager);
                        break;
                    case 324:
                        updateStatus = UpgradeDatabaseVersion324ToVersion325(dataManager);
                        break;
                    case 325:
                        updateStatus = UpgradeDatabaseVersion325ToVersion326(dataManager);
                        break;
                    // The highest handled value. If the 326-to-327 step succeeds and the stored
                    // number becomes 327, the next call finds no label, lands in default and
                    // returns true without doing any work. A routine starting at 327 would only
                    // take effect once a case 327 is placed in this switch.
                    case 326:
                        updateStatus = UpgradeDatabaseVersion326ToVersion327(dataManager);
                        break;
                    // Covers every value without a label: 327 and above, 0, and negatives. All of
                    // them count as success, so a true from here cannot be told apart from a true
                    // after a real step. A caller that needs the difference has to compare version
                    // numbers itself.
                    default:
                        updateStatus = true;
                        break;
                }
                // Turns a failed step into an immediate false. Default always sets true and every
                // other case holds a step's result, so this is the only place where a failure
                // without an exception leaves the method.
                if (updateStatus == false)
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception derived from Exception ends here, whether it came from the version
                // read or from a step. The caught exception is not passed on, so the caller gets
                // only false, with no detail of which read or step failed.
                return false;
            }

            // Reached when the step returned true or when default set true. The resulting version
            // number is not returned, so a caller that needs it has to read the version again.
            return true;
        }
    }
}
