#!/usr/bin/env python3
"""替身：手持机（设备）。打开一个伪终端并链接到给定路径（默认 /dev/ttyUSB0），
按 src/zxUser/Communication.cs 的帧格式（小端，Pack=1：帧头 0xAA、类型、curNo、total、length、数据、校验和、帧尾 0x55）
应答 zxUser 发来的请求，运行期间保持自己的状态，每处理一帧打印一行。"""
import argparse
import csv
import datetime
import os
import signal
import struct
import sys
import tty

HEAD, TAIL = 0xAA, 0x55
HEADER = struct.Struct('<BBHHH')          # head, type, curNo, total, length
REC_DATA = struct.Struct('<8sBffffI')     # REC_DATA_ST：sn, unit, F, M, W, T, time
REC_INFO = struct.Struct('<8sf')          # REC_INFO_ST：sn, f0
BASE = datetime.datetime(2016, 1, 1)

GET_DATA, CLEAN_DATA = 0x0E, 0x0F
UPDATE_TIME, ENTER_USB_MODE, EXIT_USB_MODE = 0x12, 0x13, 0x14
GET_SENSOR_F0, SET_SENSOR_F0, CLEAN_SENSOR_F0 = 0x20, 0x21, 0x22
SET_SOFT = 0x30
CHECK_FAILED = 0xFE


class Handheld:
    def __init__(self, records, f0, soft):
        self.records = records            # [(sn, unit, F, M, W, T, seconds)]
        self.f0 = f0                      # {sn: f0}，按加入顺序
        self.soft = soft                  # SET_SOFT 收到的程序写到这个文件
        self.time = None

    @staticmethod
    def serve(name, cur_no, items, layout):
        """GET_DATA / GET_SENSOR_F0：第 curNo 项按 layout 打包，total 为项数；没有这一项时数据为空"""
        if cur_no < len(items):
            print('%s %d/%d %s' % (name, cur_no + 1, len(items), items[cur_no][0]))
            return cur_no, len(items), layout.pack(items[cur_no][0].encode(), *items[cur_no][1:])
        print('%s %d/%d' % (name, cur_no, len(items)))
        return cur_no, len(items), b''

    def handle(self, ftype, cur_no, total, data):
        """处理一帧请求，返回应答 (curNo, total, data)"""
        if ftype == GET_DATA:
            return self.serve('GET_DATA', cur_no, self.records, REC_DATA)
        if ftype == GET_SENSOR_F0:
            return self.serve('GET_SENSOR_F0', cur_no, list(self.f0.items()), REC_INFO)
        if ftype == SET_SENSOR_F0:
            sn, f0 = REC_INFO.unpack(data[:REC_INFO.size])
            sn = sn.rstrip(b'\0').decode()
            self.f0[sn] = f0
            print('SET_SENSOR_F0 %d/%d %s %g' % (cur_no + 1, total, sn, f0))
        elif ftype == CLEAN_SENSOR_F0:
            self.f0 = {}
            print('CLEAN_SENSOR_F0')
        elif ftype == SET_SOFT:
            with open(self.soft, 'ab') as f:
                f.write(data)
            print('SET_SOFT %d/%d %d bytes' % (cur_no + 1, total, len(data)))
        elif ftype == CLEAN_DATA:
            self.records = []
            print('CLEAN_DATA')
        elif ftype == UPDATE_TIME:
            self.time = struct.unpack('<I', data[:4])[0]
            print('UPDATE_TIME %s' % (BASE + datetime.timedelta(seconds=self.time)).strftime('%Y/%m/%d %H:%M:%S'))
        elif ftype in (ENTER_USB_MODE, EXIT_USB_MODE):
            print('ENTER_USB_MODE' if ftype == ENTER_USB_MODE else 'EXIT_USB_MODE')
        else:
            print('UNKNOWN 0x%02X' % ftype)
        return cur_no, total, b''


def build_frame(ftype, cur_no, total, data):
    frame = HEADER.pack(HEAD, ftype, cur_no, total, len(data)) + data
    return frame + bytes([sum(frame) & 0xFF, TAIL])


def load_records(path):
    """记录 CSV：sn, unit, F, M, W, T, time（yyyy/MM/dd HH:mm:ss）"""
    records = []
    if path:
        with open(path, newline='', encoding='utf-8') as f:
            for row in csv.reader(f):
                if not row or row[0] == 'sn':
                    continue
                seconds = int((datetime.datetime.strptime(row[6], '%Y/%m/%d %H:%M:%S') - BASE).total_seconds())
                records.append((row[0], int(row[1]), float(row[2]), float(row[3]), float(row[4]), float(row[5]), seconds))
    return records


def load_f0(path):
    """初频 CSV：sn, f0"""
    f0 = {}
    if path:
        with open(path, newline='', encoding='utf-8') as f:
            for row in csv.reader(f):
                if row and row[0] != 'sn':
                    f0[row[0]] = float(row[1])
    return f0


def serve(master, handheld):
    buf = b''
    while True:
        chunk = os.read(master, 4096)
        if not chunk:
            return
        buf += chunk
        while buf:
            if buf[0] != HEAD:
                buf = buf[1:]
                continue
            if len(buf) < HEADER.size:
                break
            _, ftype, cur_no, total, length = HEADER.unpack_from(buf)
            # 帧头 8 字节 + 数据 length 字节 + 校验和 + 帧尾
            size = HEADER.size + length + 2
            if len(buf) < size:
                break
            frame, buf = buf[:size], buf[size:]
            data = frame[HEADER.size:-2]
            if frame != build_frame(ftype, cur_no, total, data):
                # 校验和或帧尾不对：回校验失败，不处理这一帧
                print('CHECK_FAILED 0x%02X' % ftype)
                ftype, answer = CHECK_FAILED, (cur_no, total, b'')
            else:
                answer = handheld.handle(ftype, cur_no, total, data)
            sys.stdout.flush()
            os.write(master, build_frame(ftype, *answer))


def main():
    parser = argparse.ArgumentParser(description='手持机替身')
    parser.add_argument('--port', default='/dev/ttyUSB0', help='伪终端的链接路径')
    parser.add_argument('--records', help='记录 CSV：sn,unit,F,M,W,T,time')
    parser.add_argument('--f0', help='初频 CSV：sn,f0')
    parser.add_argument('--soft', default='soft.bin', help='SET_SOFT 收到的程序追加到此文件')
    args = parser.parse_args()
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.port):
        os.remove(args.port)
    os.symlink(os.ttyname(slave), args.port)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print('handheld on %s -> %s' % (args.port, os.ttyname(slave)), flush=True)
    try:
        serve(master, Handheld(load_records(args.records), load_f0(args.f0), args.soft))
    finally:
        os.remove(args.port)


if __name__ == '__main__':
    main()
